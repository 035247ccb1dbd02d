/*
 * Animates a Quaternion by moving each of its four components linearly from From to To, scaled by
 * the eased time progress. The result is not renormalized, so intermediate values need not be unit
 * quaternions. The deltas are cached in InitAnimation and read on every tick, so InitAnimation
 * must run again after From or To change.
 */
using System;
using UnityEngine;

/// <summary>
/// Animation between two quaternions. Used for 3D rotations.
/// </summary>
public class QuaternionAnimation : SimpleAnimationBase
{
    /// <summary>
    /// Animation beginning.
    /// </summary>
    public Quaternion From;
    /// <summary>
    /// Animation end.
    /// </summary>
    public Quaternion To;

    private float _dx;    
    private float _dy;
    private float _dz;
    private float _dw;

    /// <summary>
    /// Initialize animation.
    /// </summary>
    public override void InitAnimation()
    {
        base.InitAnimation();
        this._dx = this.To.x - this.From.x;
        this._dy = this.To.y - this.From.y;
        this._dz = this.To.z - this.From.z;
        this._dw = this.To.w - this.From.w;

        this.IsEnabled = true;
        // An animation whose time state is already beyond its duration starts disabled.
        if ((this._timeStateSec > this._durationSec) || (Math.Abs(this._dx) + Math.Abs(this._dy) + Math.Abs(this._dz) + Math.Abs(this._dw) < 0))
        {
            this.IsEnabled = false;
        }
    }
    /// <summary>
    /// Animation function.
    /// </summary>
    /// <returns>Vector3 quaternion position in space.</returns>
    protected override object InternalTick()
    {
        if (this._timeStateSec >= this._durationSec)
        {
            Quaternion ret = this.To;
            // At the end it returns To exactly; AutoReverse swaps the ends and restarts, and
            // clearing it unless RepeatForever is set allows only one trip back.
            if (this.AutoReverse)
            {
                Quaternion t = this.From;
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

        // Example: 0.5 s into a 2 s animation with Linear easing gives k = 0.25, so an x going
        // from 0 to 1 becomes 0.25.
        float k = this.EasingFunction.FunctionAndMode(this._timeStateSec / this._durationSec);
        return new Quaternion(this.From.x + this._dx * k, this.From.y + this._dy * k, this.From.z + this._dz * k, this.From.w + this._dw * k);
    }
}
