using UnityEngine;

/// <summary>
/// Animation between two floats. Animated properties type float.
/// </summary>
public class DoubleAnimation : SimpleAnimationBase
{
    private float _deltaValue;
    /// <summary>
    /// The beginning of animation.
    /// </summary>
    public float From;
    /// <summary>
    /// The end of animation.
    /// </summary>
    public float To;

    /// <summary>
    /// Init animation.
    /// </summary>
    public override void InitAnimation()
    {
        base.InitAnimation();

        this._deltaValue = this.To - this.From;

        this.IsEnabled = true;
        // When From equals To the animation is disabled at once. The storyboard ticks only enabled
        // children, so no tick ever sets the value.
        if ((this._timeStateSec > this._durationSec) || (this.From == this.To))
        {
            this.IsEnabled = false;
        }
    }

    /// <summary>
    /// Oritinal animation function. Every animation have to implement the function.
    /// </summary>
    protected override object InternalTick()
    {
        if (this._timeStateSec >= this._durationSec)
        {
            float ret = this.To;
            if (this.AutoReverse)
            {
                float t = this.From;
                this.From = this.To;
                this.To = t;
                this.InitAnimation();

                // Clearing AutoReverse means only one return leg plays unless RepeatForever is
                // set.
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

        // With Linear in EaseIn, going from 10 to 20, at 0.5 s into 1 s the value is 10 + 0.5 * 10
        // = 15.
        return this.From + this.EasingFunction.FunctionAndMode(this._timeStateSec / this._durationSec) * this._deltaValue;
    }
}
