/*
 * Fades the Copy texture in over a screen-sized background, holds it, fades it out, then
 * deactivates its own object. The steps run in order as fade in, wait 1 second, fade out, wait 0.2
 * seconds, hide; each fade's Completed handler starts the next step.
 */
using System;
using System.Collections;

using UnityEngine;

namespace Assets.Sources.Scripts.Loaging
{
    public class LoadingWindow : MonoBehaviour
    {

        public UITexture Copy;
        public UITexture BgFirst;

        private Storyboard _animation = null;


        private void Awake()
        {
            BgFirst.width = (int) SizeScreenConfigurator.ScreenInfo.SizeBg.x;
            BgFirst.height = (int)SizeScreenConfigurator.ScreenInfo.SizeBg.y;
            // Fade from alpha 0 to 1; time is in milliseconds, so this fade lasts 1 ms.
            AnimationCopy(0f, 1f, true, 1f);
        }

        private void HideAnimation()
        {
            StartCoroutine(WaiteAnimation());
        }

        private IEnumerator WaiteAnimation()
        {
            yield return new WaitForSeconds(1f);
            // Fade from 1 to 0 over 300 ms; passing show as false makes its completion hide the
            // window.
            AnimationCopy(1f, 0f, false, 300);
        }

        private IEnumerator WaiteGame()
        {
            yield return new WaitForSeconds(0.2f);
            gameObject.SetActive(false);
        }

        private void AnimationCopy(float from, float to, bool show, float time)
        {
            Copy.color = new Color(Copy.color.r, Copy.color.g, Copy.color.b, from);
            // Only one Storyboard exists at a time: the old component is destroyed before a new
            // one is added.
            if (_animation != null) Destroy(_animation);
            _animation = gameObject.AddComponent<Storyboard>();
            // The fill starts at the from value, empty for the fade-in and full for the fade-out.
            Copy.fillAmount = from;
            var opacityAnimation = new DoubleAnimation
                                       {
                                           Duration = TimeSpan.FromMilliseconds(time),
                                           From = from,
                                           To = to,
                                           BeginTime = TimeSpan.FromMilliseconds(0)
                                       };
            opacityAnimation.EasingFunction = new SineEase();
            opacityAnimation.EasingFunction.EasingMode = EasingMode.EaseOut;
            // Each tick writes the eased value into Copy's alpha and keeps its RGB.
            opacityAnimation.Tick += value =>
            {
                Copy.color = new Color(Copy.color.r, Copy.color.g, Copy.color.b, (float)value);
            };
            _animation.Completed += (sender, e) =>
            {
                if (show)
                {
                    HideAnimation();
                }
                else
                {
                    StartCoroutine(WaiteGame());
                }
            };

            _animation.Children.Add(opacityAnimation);
            _animation.Begin();
        }
       
    }
}
