/*
 * Base behaviour for a pressable element whose visuals come from a prefab. Init instantiates the
 * prefab under this object, takes its ElementInfo and both textures (paths prefixed with
 * MainController.Instance.PathSufix), and hooks the button. InitElement then resets the element to
 * its normal look at StartPosition. A press swaps in the pressed texture, hides the button and
 * runs OnPressElement. Update clears ElementUsed once the element drops below EndPosition.
 */
using UnityEngine;
using Assets.Sources.Scripts.Controll;

namespace Assets.Sources.Scripts
{
	public class ElementAnimation:MonoBehaviour
	{
		public bool ElementUsed;
		
		protected Texture NormalTexture;
		protected Texture PressedTexture;
		
		public Vector3 StartPosition;
		public Vector3 EndPosition;
		
		public ElementInfo ElementInfoObject;
		public string PrefabPath;
		
		protected virtual void OnPressElement()
		{
			if(ElementInfoObject.ClickContainer!=null)
			{
				ElementInfoObject.ClickContainer.PlayClick();
			}
		}
		
		public virtual void Init()
		{
			LoadResources();
			// InitElement and Update both read ElementInfoObject and the textures that
			// LoadResources sets, so Init must come first.
			ElementInfoObject.ElementButton.OnPressEvent+=ElementButtonPressed;
		}
		
		public virtual void InitElement()
		{
			ElementUsed=true;
			ElementInfoObject.Element.mainTexture=NormalTexture;
			ElementInfoObject.Element.height=NormalTexture.height;
			ElementInfoObject.Element.width=NormalTexture.width;
			
			
			// EndPosition is a world-space y of -2, which Update compares with the element's world
			// position.
			EndPosition=new Vector3(0,-2,0);
			ElementInfoObject.transform.position=StartPosition;
			ElementInfoObject.ElementButton.gameObject.SetActive(true);
			ElementInfoObject.gameObject.SetActive(true);
			
			if(ElementInfoObject.ClickContainer!=null)
				ElementInfoObject.ClickContainer.gameObject.SetActive(false);
		}
		
		protected virtual void LoadResources()
		{
			var bg=Resources.Load(PrefabPath) as GameObject;
			if(bg!=null)
			{
				var bgInstantiate=Instantiate(bg) as GameObject;
    		    bgInstantiate.transform.parent=transform;
			    bgInstantiate.SetActive(false);
                bgInstantiate.transform.localScale=Vector3.one;
			    ElementInfoObject=bgInstantiate.GetComponent<ElementInfo>();
				
				string pathSufix=MainController.Instance.PathSufix;
				
				var normal=ElementInfoObject.NormalPath;
				NormalTexture=Resources.Load(pathSufix+normal) as Texture;
				
				var pressed=ElementInfoObject.PressedPath;
				PressedTexture=Resources.Load(pathSufix+pressed) as Texture;
			}
		}
		
		protected virtual void ElementButtonPressed()
		{
			ElementInfoObject.Element.mainTexture=PressedTexture;
			ElementInfoObject.ElementButton.gameObject.SetActive(false);
			
			OnPressElement();
		}
		
		protected virtual void Update()
		{
			if(ElementInfoObject.transform.position.y<EndPosition.y)
			{
				ElementUsed=false;
			}
		}
	}
}
