/*
 * Holds the inspector-set parts and texture paths that ElementAnimation reads from an instantiated
 * prefab.
 */
using UnityEngine;

namespace Assets.Sources.Scripts
{
	public class ElementInfo:MonoBehaviour
	{
		public UITexture Element;
		public PressedButton ElementButton;
		
		public string NormalPath;
		public string PressedPath;
		
		public ClickAnimation ClickContainer;
	}
}
