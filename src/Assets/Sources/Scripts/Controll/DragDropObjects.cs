/*
 * Reads touches that raycast onto given BoxColliders through the UI camera. The public HitCollider
 * reports whether any touch hits a collider, and with lockedTouch it remembers the first such
 * finger for 0.3 s so that hit tests ignore it during that time. TouchBegan fires for each hitting
 * touch in its Began phase, on every hit test. InitUpdate hit-tests DragCollider and folds the
 * touches' vertical movement, rescaled by frame timing, into DeltaPosition.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Assets.Sources.Scripts.Controll
{
    public class DragDropObjects : MonoBehaviour
    {
        public BoxCollider DragCollider;

        public delegate void OnNoTouch();
        public event OnNoTouch NoTouch;
        public System.Action<Vector3> TouchBegan;

        /// <summary>
        /// Null until InitUpdate sees a touch; InitUpdate compares new values against the stored
        /// one, so the value carries across calls until something else sets it.
        /// </summary>
        public float? DeltaPosition;



        private bool _click;
        private float _prevPosition;

        private int? _touchSwipeId;
        private IEnumerator _touchSwipeIe;

        private float _maxValue;
        void Awake()
        {
            // Integer division of the screen height: 1080 gives a clamp of 72 pixels.
            _maxValue = Screen.height / 15;
        }

        public bool HitCollider(BoxCollider collider, bool lockedTouch = false)
        {
            List<Touch> touches;
            // The private overload's return value is ignored; the outcome comes from the touches
            // list it fills, which is never null.
            HitCollider(collider, out touches, lockedTouch);

            if (touches != null && touches.Count > 0)
            {
                if (lockedTouch)
                {
                    // Only the first hitting touch is locked, and restarting the timer makes the
                    // lock last 0.3 s from the latest locked hit.
                    _touchSwipeId = touches[0].fingerId;
                    if (_touchSwipeIe != null)
                    {
                        StopCoroutine(_touchSwipeIe);
                    }
                    _touchSwipeIe = WaiteSwipe();
                    StartCoroutine(_touchSwipeIe);
                }
                return true;
            }
            return false;
        }

        IEnumerator WaiteSwipe()
        {
            yield return new WaitForSeconds(0.3f);
            // Clearing both fields lets the previously locked finger be reported again.
            _touchSwipeIe = null;
            _touchSwipeId = null;
        }

        private bool HitCollider(BoxCollider collider, out List<Touch> touches, bool lockedTouch)
        {
            touches = new List<Touch>();
            foreach (Touch touch in Input.touches)
            {
                RaycastHit hit;
                // Physics.Raycast returns the nearest hit, so a collider in front blocks one
                // behind it.
                Ray ray = UICamera.mainCamera.ScreenPointToRay(touch.position);
                if (Physics.Raycast(ray, out hit) && hit.collider == collider)
                {
                    // The locked finger is skipped before it is added to the list or can fire
                    // TouchBegan.
                    if (_touchSwipeId != null && touch.fingerId == _touchSwipeId)
                    {
                        continue;
                    }

                    touches.Add(touch);
                    if (touch.phase == TouchPhase.Began && TouchBegan != null)
                    {
                        TouchBegan(touch.position);
                    }
                }
            }
            return false;
        }


        public void InitUpdate()
        {

            List<Touch> touches;
            HitCollider(DragCollider, out touches, false);

            float value = 0;
            for (int i = 0; i < touches.Count; i++)
            {
                // Ratio of the touch's delta time, plus 0.001, to the frame time; for example, a
                // touch delta of 0.016 in a 0.017 s frame gives 1.0, leaving the movement
                // unscaled.
                float realDeltaTime = (0.001f + touches[i].deltaTime) / Time.deltaTime;

                // Ratios of 0.01 or less count as no movement.
                if (realDeltaTime > 0.01)
                {
                    value = touches[i].deltaPosition.y;
                    // Only downward movement is clamped: with a clamp of 72, a delta of -100
                    // becomes -72, while upward values pass through unchanged.
                    if (value < -_maxValue) { value = -_maxValue; }
                    value /= realDeltaTime;
                }
                else
                {
                    value = 0;
                }

                // The first pass keeps the lowest value, that is, the most downward movement.
                if (DeltaPosition == null)
                {
                    DeltaPosition = value;
                }
                else
                {
                    if (DeltaPosition.Value > value)
                    {
                        DeltaPosition = value;
                    }
                }
            }

            if (DeltaPosition != null)
            {
                // The second pass runs only when that lowest value is positive, meaning every
                // touch moved up, and then keeps the highest value instead. Touches of 5 and 12
                // give 12, while -3 and 12 give -3. A negative value stored by an earlier call
                // also survives any later upward touch.
                if (DeltaPosition != null && DeltaPosition.Value > 0)
                {
                    for (int i = 0; i < touches.Count; i++)
                    {
                        float realDeltaTime = (0.001f + touches[i].deltaTime) / Time.deltaTime;

                        if (realDeltaTime > 0.01)
                        {
                            value = touches[i].deltaPosition.y;
                            if (value < -_maxValue) { value = -_maxValue; }
                            value /= realDeltaTime;
                        }
                        else
                        {
                            value = 0;
                        }

                        if (DeltaPosition.Value < value)
                        {
                            DeltaPosition = value;
                        }
                    }
                }
            }
        }
    }
}
