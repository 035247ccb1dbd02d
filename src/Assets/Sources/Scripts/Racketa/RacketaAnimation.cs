using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Sources.Scripts.Racketa
{
    public class RacketaAnimation : ElementAnimation
    {
        public Action RacketaClick;

        /// <summary>
        /// Star objects of the trail, taken in turn.
        /// </summary>
        public List<UITexture> Stars = new List<UITexture>();
        /// <summary>
        /// How far a star moves from the rocket while it fades.
        /// </summary>
        public Vector3 StarDistance;
        /// <summary>
        /// Star life in milliseconds.
        /// </summary>
        public float DurationStar;

        private int _indexStar;
        private Vector3 _starPoint;

        protected override void OnPressElement()
        {
            base.OnPressElement();
            _starPoint = ElementInfoObject.transform.position;
            if (RacketaClick != null)
                RacketaClick();
        }

        protected override void ElementButtonPressed()
        {
            base.ElementButtonPressed();
            Controll.MainController.Instance.SoundFxContoll.PlayRacketa();
        }

        /// <summary>
        /// Shows the next star where the rocket was tapped, then moves and fades it out.
        /// </summary>
        public void ShowStar()
        {
            var star = Stars[_indexStar];
            _indexStar = (_indexStar + 1) % Stars.Count;

            var animationStar = star.GetComponent<Storyboard>();
            if (animationStar != null)
            {
                Destroy(animationStar);
            }
            star.gameObject.SetActive(true);
            star.alpha = 1;
            Vector3 from = _starPoint;
            star.transform.position = from;

            animationStar = star.gameObject.AddComponent<Storyboard>();
            var move = new Vector3Animation { Duration = TimeSpan.FromMilliseconds(DurationStar), From = from, To = from + StarDistance };
            move.EasingFunction = new Linear() { EasingMode = EasingMode.EaseIn };
            move.Tick += value =>
            {
                star.transform.position = (Vector3)value;
            };
            var hide = new DoubleAnimation { Duration = TimeSpan.FromMilliseconds(DurationStar), From = 1, To = 0 };
            hide.EasingFunction = new Linear() { EasingMode = EasingMode.EaseIn };
            hide.Tick += value =>
            {
                star.alpha = (float)value;
            };
            animationStar.Completed += (sender, e) =>
            {
                star.gameObject.SetActive(false);
            };
            animationStar.Children.Add(move);
            animationStar.Children.Add(hide);
            animationStar.Begin();
        }
    }
}
