/*
 * Sets up a UITexture background when the object starts. It reuses or adds the component, then
 * loads a texture from Resources under the screen-specific path prefix plus Path and sizes the
 * widget to that texture. Finally it applies the optional stretch, repeat wrap, depth and static
 * flags. LoadBg is virtual, so subclasses can change how the texture is found.
 */
namespace Assets.Sources.Scripts {
    using UnityEngine;

    public class BgResizer : MonoBehaviour {
        [HideInInspector]
        public UITexture TextureBg;
        private Vector2 _sizeScreen;
        public string Path;
        public bool RepeatMode;
        public bool MaxizeForHeight = false;
        public bool MaxizeForWidth = false;
        public bool IsStatic = false;
        public int Depth;

        [HideInInspector]
        public Vector2 OriginalSizeBg;

        protected virtual void Start() {
            this.TextureBg = this.gameObject.GetComponent<UITexture>();
            if (TextureBg == null) {
                TextureBg = gameObject.AddComponent<UITexture>();
            }
            string sufix = SizeScreenConfigurator.ScreenInfo.Path;
            // Loading comes first so the native texture size it sets can then be overridden by the
            // screen size below; OriginalSizeBg keeps the native size either way.
            LoadBg(sufix);
            Vector3 sizeBg = SizeScreenConfigurator.ScreenInfo.SizeBg;
            if (MaxizeForHeight) {
                TextureBg.height = (int)sizeBg.y;
            }
            if (MaxizeForWidth) {
                TextureBg.width = (int)sizeBg.x;
            }

            if (RepeatMode) {
                TextureBg.mainTexture.wrapMode = TextureWrapMode.Repeat;
            }
            TextureBg.depth = Depth;
            if (IsStatic) {
                this.gameObject.isStatic = true;
            }
        }

        protected virtual void LoadBg(string sufix) {
            Texture tex = Resources.Load(sufix + Path) as Texture;
            if (tex != null) {
                TextureBg.mainTexture = tex;
                TextureBg.height = tex.height;
                TextureBg.width = tex.width;
                OriginalSizeBg = new Vector2(tex.width, tex.height);
            }
        }
    }
}
