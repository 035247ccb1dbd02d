/*
 * Toggle button for background music. Its on/off state lives in the static State, read from
 * PlayerPrefs with a missing key counting as on, and it is saved back on every click. The state is
 * shown by one of two textures from Resources. Each texture load also calls
 * SoundFxContoll.MusicToogle, so the music source follows State at Start and after each click.
 */
using UnityEngine;
using Assets.Sources.Scripts.Controll;
namespace Assets.Sources.Scripts.Controll
{
	public class MusicControll : MonoBehaviour
	{
		public static bool? State;
		
		private const string KeyMusic="key_Music";
		
		public int Depth;
		public string PathEnabled;
		public string PathDisabled;
		
		UITexture _texture;
		BoxCollider _collider;
		
		void Awake()
		{
			_texture=gameObject.GetComponent<UITexture>();
			if(_texture==null)
				_texture=gameObject.AddComponent<UITexture>();
			
			_texture.depth=Depth;
			
			_collider=gameObject.GetComponent<BoxCollider>();
			if(_collider==null)
				_collider=gameObject.AddComponent<BoxCollider>();
			
			// Every instance's Awake overwrites the shared static State with the stored value.
			State=PlayerPrefs.GetInt(KeyMusic,1)==1;
		}
		
		public void Start()
		{
			LoadBg();
		}
		
		void SaveValue()
		{
			int state=(State.Value)?1:0;
			PlayerPrefs.SetInt(KeyMusic,state);
			PlayerPrefs.Save();
		}
		
		void OnClick()
		{
			State=!State;
			LoadBg();
			SaveValue();
		}
		
		void LoadBg()
		{
			if(_texture!=null)
			{
				string path=(State.Value)?PathEnabled:PathDisabled;
				path=MainController.Instance.PathSufix+path;
				Texture texture=Resources.Load(path) as Texture;
				_texture.mainTexture=texture;
				// The widget and the collider take the loaded texture's pixel size, so the click
				// area matches the image.
				_texture.height=texture.height;
				_texture.width=texture.width;
				_collider.size=new Vector3(_texture.width,_texture.height);
			}
			MainController.Instance.SoundFxContoll.MusicToogle();
		}
		
		/// <summary>
		/// Lets other code read the setting before any instance has run Awake.
		/// </summary>
		public static bool GetValue()
		{
			if(!State.HasValue)
				State=PlayerPrefs.GetInt(KeyMusic,1)==1;
			
			return State.Value;
		}
	}
}
