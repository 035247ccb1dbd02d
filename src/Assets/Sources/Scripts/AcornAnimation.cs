/*
 * Adds to the base element an optional AcornClick callback, run after base press handling, and
 * plays the acorn-out sound after base button-press handling.
 */
using System;

namespace Assets.Sources.Scripts
{
    public class AcornAnimation : ElementAnimation
    {
        public Action AcornClick;

        protected override void OnPressElement()
        {
            base.OnPressElement();
            if (AcornClick != null)
                AcornClick();
        }

        protected override void ElementButtonPressed()
        {
            base.ElementButtonPressed();
            Controll.MainController.Instance.SoundFxContoll.PlayAccornOut();
        }
    }
}
