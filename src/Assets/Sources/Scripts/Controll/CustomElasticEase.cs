/*
 * Supplies an elastic easing curve: after shifting t down by one, it returns the negated product
 * of 2^(10t) and a sine with period 0.6 and phase 0.15, so the swings grow toward t = 1.
 */
using UnityEngine;

namespace Assets.Sources.Scripts.Controll
{
    public class CustomElasticEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            if (t == 1f)
            {
                return 1f;
            }
            float duration = 0.6f;
            float length = duration / 4f;
            t--;
            return -(Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - length) * 2f * Mathf.PI / duration));
        }
    }
}
