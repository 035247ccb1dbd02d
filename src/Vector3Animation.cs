/*
 * Animates a Vector3 from From to To by adding the cached difference, scaled by the eased time
 * progress. At the end it snaps to To. When AutoReverse is set it runs back once, or indefinitely
 * if RepeatForever is also set.
 */
using UnityEngine;

/// <summary>
/// Vector3 animation. Used for 3D coordinates.
/// </summary>
public class Vector3Animation : SimpleAnimationBase
{
    private Vector3 _deltaValue;
    /// <summary>
    /// Animation beginning.
    /// </summary>
    public Vector3 From;
    /// <summary>
    /// Animation end.
    /// </summary>
    public Vector3 To;

    /// <summary>
    /// Initialize animation.
    /// </summary>
    public override void InitAnimation()
    {
        base.InitAnimation();

        this._deltaValue = this.To - this.From;

        this.IsEnabled = true;
        // A zero difference, meaning From equals To, leaves the animation disabled from the start.
        if ((this._timeStateSec > this._durationSec) || (this._deltaValue.magnitude <= 0))
        {
            this.IsEnabled = false;
        }
    }

    /// <summary>
    /// Animation function.
    /// </summary>
    /// <returns>Vector3 position in space.</returns>
    protected override object InternalTick()
    {
        if (this._timeStateSec >= this._durationSec)
        {
            Vector3 ret = this.To;
            if (this.AutoReverse)
            {
                Vector3 t = this.From;
                this.From = this.To;
                this.To = t;
                this.InitAnimation();

                if (!this.RepeatForever)
                {
                    this.AutoReverse = false;
                }
            }
            else
            {
                this.IsEnabled = false;
                this._timeStateSec = 0;
            }
            return ret;
        }

        // Example: From (0, 0, 0) and To (2, 0, 0), halfway through with Linear easing, gives (1,
        // 0, 0).
        return this.From + this.EasingFunction.FunctionAndMode(this._timeStateSec / this._durationSec) * this._deltaValue;
    }
}
