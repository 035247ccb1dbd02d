/*
 * Scrolls a cloud and recycles it. InitShift moves the cloud by delta scaled by DeltaCoeff, and
 * once it falls below -3000 times its y scale, ChangeStartPosition puts it back at a top height. A
 * big cloud picks a random horizontal mirror and records on the controller whether its x scale
 * became negative. Small clouds read that shared flag to choose which horizontal band their
 * texture is placed in.
 */
using UnityEngine;
using Assets.Sources.Scripts.Controll;

namespace Assets.Sources.Scripts
{
    public class CloundAnimtaion : MonoBehaviour
    {

        const float BottonPosition = -3000f;

        public UITexture CloundTexture;

        [Range(0.5f, 1.5f)]
        public float DeltaCoeff;

        public bool Big;

        private float _topPosition;

        public void ChangeStartPosition()
        {
            // Applied twice with the y scale: at y scale 0.5 and DeltaCoeff 1 this gives 7000, and
            // the next line places the cloud at local y 3500.
            _topPosition = 14000f * transform.localScale.y * DeltaCoeff;
            float xPosition = 0;
            if (Big)
            {
                // Next(0, 2) yields 0 or 1, so mirror is -1 or 1; it multiplies the current x
                // scale, so the sign flips relative to the previous state.
                int mirror = MainController.RandomFunc.Next(0, 2) == 0 ? -1 : 1;
                MainController.Instance.BigCloundLeftPosition = false;
                transform.localScale = new Vector3(transform.localScale.x * mirror, transform.localScale.y, transform.localScale.y);
                if (transform.localScale.x < 0)
                {
                    MainController.Instance.BigCloundLeftPosition = true;
                }
            }
            else
            {
                if (MainController.Instance.BigCloundLeftPosition)
                {
                    // The same RandomFloat(0, 800) draw is shifted by +200 here and by -1000 in
                    // the other branch, which puts the two bands 1200 units apart.
                    xPosition = MainController.RandomFloat(0, 800) + 200;
                }
                else
                {
                    xPosition = MainController.RandomFloat(0, 800) - 1000;
                }
            }
            // Big clouds keep their texture at x 0.
            CloundTexture.transform.localPosition = new Vector3(xPosition, 0, 0);
            transform.localPosition = new Vector3(0, _topPosition * transform.localScale.y, 0);
        }

        public void InitShift(Vector3 delta)
        {
            transform.localPosition += delta * DeltaCoeff;


            // The threshold scales with size; a y scale of 0.5 gives -1500.
            if (transform.localPosition.y < BottonPosition * transform.localScale.y)
            {
                ChangeStartPosition();
            }
        }
    }
}
