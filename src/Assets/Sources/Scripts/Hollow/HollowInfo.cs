using UnityEngine;

namespace Assets.Sources.Scripts.Hollow
{
    /// <summary>
    /// References set on the hollow prefab; HollowAnimation reads them after instantiating it.
    /// </summary>
    public class HollowInfo : MonoBehaviour
    {
        public UISprite Empty;//дупло пустое
        public UISprite Full;//дупло заполненное
        public ClickAnimation ClickContainer;
        public PressedButton HollowButton;//кнопка на дупла
    }
}
