/*
 * Makes a button that idles in a repeating flicker: two quick swaps between the normal and flicker
 * textures, 0.2 s apart, then a 3.5 s rest on the normal texture. Pressing stops that loop and
 * shows the pressed texture, and releasing starts a fresh loop from the beginning. The base LoadBg
 * supplies the normal and pressed textures, and the override adds the flicker texture built from
 * the same prefix and Path.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Scripts
{
    public class ButtonPlus : ChangeTextureButtons
    {

        public string TextureFlickerPath;
        Texture _textureFlicker;
        IEnumerator _animationButton;

        protected override void OnPress(bool isPressed)
        {
            // Always passes false, so the base clears FrameEnable and shows the normal texture;
            // the pressed branch below then overwrites that texture.
            base.OnPress(false);
            if (isPressed)
            {
                if (_animationButton != null)
                {
                    StopCoroutine(_animationButton);
                    _animationButton = null;
                }
                TextureBg.mainTexture = TexturePressed;
            }
            else
            {
                // Any running loop is stopped before the handle is replaced, so two loops never
                // write the texture at the same time.
                if (_animationButton != null)
                {
                    StopCoroutine(_animationButton);
                }
                _animationButton = AnimationButton();
                StartCoroutine(_animationButton);
            }
        }

        protected override void LoadBg(string sufix)
        {
            base.LoadBg(sufix);
            // Loaded after base.LoadBg with the same prefix; if the resource is missing, the cast
            // leaves the flicker texture null.
            _textureFlicker = Resources.Load(sufix + Path + TextureFlickerPath) as Texture;
        }

        protected override void Start()
        {
            base.Start();
            if (_animationButton != null)
            {
                StopCoroutine(_animationButton);
            }
            _animationButton = AnimationButton();
            StartCoroutine(_animationButton);
        }

        /// <summary>
        /// Restarts the flicker loop that OnDisable stopped; the first enable leaves it to Start.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!string.IsNullOrEmpty(Sufix))
            {
                _animationButton = AnimationButton();
                StartCoroutine(_animationButton);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            StopAllCoroutines();
        }

        /// <summary>
        /// One full cycle lasts 4 × 0.2 + 3.5 = 4.3 s and ends on the normal texture.
        /// </summary>
        IEnumerator AnimationButton()
        {
            while (true)
            {
                TextureBg.mainTexture = TextureNormal;
                yield return new WaitForSeconds(0.2f);

                TextureBg.mainTexture = _textureFlicker;
                yield return new WaitForSeconds(0.2f);

                TextureBg.mainTexture = TextureNormal;
                yield return new WaitForSeconds(0.2f);

                TextureBg.mainTexture = _textureFlicker;
                yield return new WaitForSeconds(0.2f);

                TextureBg.mainTexture = TextureNormal;
                yield return new WaitForSeconds(3.5f);
            }
        }
    }
}
