using System;

/// <summary>
/// Base class of the animations: a timeline that waits BeginTime, then runs for Duration.
/// </summary>
public abstract class SimpleAnimationBase
{
    /// <summary>
    /// Length of the animation.
    /// </summary>
    public TimeSpan Duration;
    /// <summary>
    /// Delay before the animation starts.
    /// </summary>
    public TimeSpan BeginTime;
    /// <summary>
    /// How the time progress is eased.
    /// </summary>
    public EasingFunctionBase EasingFunction;
    /// <summary>
    /// Plays the animation back once it reaches its end.
    /// </summary>
    public bool AutoReverse;
    /// <summary>
    /// Keeps AutoReverse on after each return leg.
    /// </summary>
    public bool RepeatForever;
    /// <summary>
    /// Animation progress status.
    /// </summary>
    public bool IsEnabled;

    protected float _timeStateSec;
    protected float _durationSec;

    public delegate void AnimationTickEventHandler(object value);

    /// <summary>
    /// Raised with the animated value on each tick past the BeginTime delay.
    /// </summary>
    public event AnimationTickEventHandler Tick;

    /// <summary>
    /// Starts the timeline: the time counts from minus BeginTime.
    /// </summary>
    public virtual void InitAnimation()
    {
        this._timeStateSec = -(float)this.BeginTime.TotalSeconds;
        this._durationSec = (float)this.Duration.TotalSeconds;
    }

    /// <summary>
    /// Advances the time and, once past the BeginTime delay, raises Tick with the new value.
    /// </summary>
    public void OnTick(float deltaTime)
    {
        this._timeStateSec += deltaTime;
        if (this._timeStateSec < 0)
        {
            return;
        }
        object value = this.InternalTick();
        AnimationTickEventHandler handler = this.Tick;
        if (handler != null)
        {
            handler(value);
        }
    }

    /// <summary>
    /// Oritinal animation function. Every animation have to implement the function.
    /// </summary>
    protected abstract object InternalTick();
}
