/*
 * Animates a Vector4 from From to To by adding the cached difference, scaled by the eased time
 * progress. At the end it snaps to To. When AutoReverse is set it runs back once, or indefinitely
 * if RepeatForever is also set.
 */
using UnityEngine;

/// <summary>
/// Vector4 animation. Used for 4D coordinates.
/// </summary>
public class Vector4Animation : SimpleAnimationBase
{
    /// <summary>
    /// Animation beginning.
    /// </summary>
    public Vector4 From;
    /// <summary>
    /// Animation end.
    /// </summary>
    public Vector4 To;

    private Vector4 _deltaValue;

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
    /// <returns>Vector4 position in space.</returns>
    protected override object InternalTick()
    {
        if (this._timeStateSec >= this._durationSec)
        {
            Vector4 ret = this.To;
            if (this.AutoReverse)
            {
                Vector4 t = this.From;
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

        // Example: From (0, 0, 0, 0) and To (0, 0, 0, 4), a quarter of the way through with Linear
        // easing, gives (0, 0, 0, 1).
        return this.From + this.EasingFunction.FunctionAndMode(this._timeStateSec / this._durationSec) * this._deltaValue;
    }
}
