using UnityEngine;
using EasingFunc = System.Func<float, System.Func<float, float>, float>; //system func implements method with two parameters where last par is return value.

#region EasingFunction

/// <summary>
/// Base class for all easing functions.
/// </summary>
public abstract class EasingFunctionBase
{
    private EasingMode _easingMode;
    private static readonly System.Collections.Generic.Dictionary<EasingMode, EasingFunc> ModesMap;

    /// <summary>
    /// Easing mode.
    /// </summary>
    public EasingMode EasingMode
    {
        get
        {
            return this._easingMode;
        }
        set
        {
            this._easingMode = value;
        }
    }

    /// <summary>
    /// The map is static and shared by all easing instances. FunctionAndMode throws
    /// KeyNotFoundException for any EasingMode value that is not listed here.
    /// </summary>
    static EasingFunctionBase()
    {
        ModesMap = new System.Collections.Generic.Dictionary<EasingMode, EasingFunc>
        {
            {EasingMode.EaseIn, EasingModes.EaseIn},
            {EasingMode.EaseOut, EasingModes.EaseOut},
            {EasingMode.EaseInOut, EasingModes.EaseInOut},
            {EasingMode.EaseOutIn, EasingModes.EaseOutIn},
        };
    }

    /// <summary>
    /// Calculate final time progress by selected easing mode.
    /// </summary>
    /// <param name="timeProgress">Normalized time progress.</param>
    /// <returns>Normalized time progress with aplied easing mode.</returns>
    public float FunctionAndMode(float timeProgress)
    {
        // Function is always written as an ease-in curve over 0..1. The mode decides whether it is
        // used directly, mirrored or split into halves.
        return ModesMap[this.EasingMode].Invoke(timeProgress, this.Function);  // take list's easin mode key and invoke function.
    }

    /// <summary>
    /// Normalized time progress. Function is defining how time varies.
    /// </summary>
    /// <param name="timeProgress">Normalized time progress.</param> 
    /// <returns>Normalized time progress.</returns>
    protected abstract float Function(float timeProgress);
}

/// <summary>
/// Class implements easing functions.
/// </summary>
public static class EasingModes
{
    /// <summary>
    /// Easing function at the beginning.
    /// </summary>
    /// <param name="timeProgress">Normalized time progress.</param>
    /// <param name="function">Applied easing function.</param>
    /// <returns>Normalized time progress with aplied easing mode.</returns>
    public static float EaseIn(float timeProgress, System.Func<float, float> function)
    {
        return function(timeProgress);
    }

    /// <summary>
    /// Easing function at the end.
    /// </summary>
    /// <param name="timeProgress">Normalized time progress.</param>
    /// <param name="function">Applied easing function.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    public static float EaseOut(float timeProgress, System.Func<float, float> function)
    {
        // Mirrors the curve. With QuadraticEase, progress 0.25 gives 1 - 0.75² = 0.4375, so motion
        // is fast at first and slow at the end.
        return 1 - function(1 - timeProgress);
    }

    /// <summary>
    /// Easing function at the beginning and at the end.
    /// </summary>
    /// <param name="timeProgress">Normalized time progress.</param>
    /// <param name="function">Applied easing function.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    public static float EaseInOut(float timeProgress, System.Func<float, float> function)
    {
        if (timeProgress < 0.5)
        {
            // Each half runs the curve at double speed and half height. Continuity at 0.5 needs
            // Function(0) = 0 and Function(1) = 1. QuadraticEase at 0.25 gives 0.5 * 0.5² = 0.125.
            return 0.5f * EaseIn(timeProgress * 2, function);
        }
        return 0.5f + 0.5f * EaseOut((timeProgress - 0.5f) * 2, function);
    }

    /// <summary>
    /// Easing function at the end and at the beginning.
    /// </summary>
    /// <param name="timeProgress">Normalized time progress.</param>
    /// <param name="function">Applied easing function.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    public static float EaseOutIn(float timeProgress, System.Func<float, float> function)
    {
        if (timeProgress < 0.5)
        {
            // This is the same split with the halves swapped, and both branches give 0.5 at
            // progress 0.5.
            return 0.5f * EaseOut(timeProgress * 2, function);
        }
        return 0.5f + 0.5f * EaseIn((timeProgress - 0.5f) * 2, function);
    }
}


/// <summary>
/// Linear easing function.
/// </summary>
public class Linear : EasingFunctionBase
{
    /// <summary>
    /// Linear calculation values.
    /// </summary>
    /// <param name="timeProgress">Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float timeProgress)
    {
        return timeProgress;
    }
}

/// <summary>
/// Quadratic easing function.
/// </summary>
public class QuadraticEase : EasingFunctionBase
{
    /// <summary>
    /// Quadratic calculation values.
    /// </summary>
    /// <param name="t"> Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        return t * t;
    }
}

/// <summary>
/// Cubic easing function.
/// </summary>
public class CubicEase : EasingFunctionBase
{
    /// <summary>
    /// Cubic calculation values.
    /// </summary>
    /// <param name="t">Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        return t * t * t;
    }
}

/// <summary>
/// Quartic easing function.
/// </summary>
public class QuarticEase : EasingFunctionBase
{
    /// <summary>
    /// Quartic calculation values.
    /// </summary>
    /// <param name="t">Time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        return t * t * t * t;
    }
}

/// <summary>
/// Quintic easing function.
/// </summary>
public class QuinticEase : EasingFunctionBase
{
    /// <summary>
    /// Quintic calculation values.
    /// </summary>
    /// <param name="t"> Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        return t * t * t * t * t;
    }
}

/// <summary>
/// Circle easing function.
/// </summary>
public class CircleEase : EasingFunctionBase
{
    /// <summary>
    /// Circle calculation values.
    /// </summary>
    /// <param name="t"> Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        // Only defined for t in 0..1. Outside that range Mathf.Sqrt gets a negative argument and
        // returns NaN.
        return 1 - Mathf.Sqrt(1 - t * t);
    }
}

/// <summary>
/// Power easing function.
/// </summary>
public class PowerEase : EasingFunctionBase
{
    /// <summary>
    /// Power.
    /// </summary>
    public float Power { get; set; }


    /// <summary>
    /// Power calculation values.
    /// </summary>
    /// <param name="t"> Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        // With the default Power of 0, every t, including 0, maps to 1. Power 2 matches
        // QuadraticEase.
        return Mathf.Pow(t, Power);
    }
}

/// <summary>
/// Sine easing function.
/// </summary>
public class SineEase : EasingFunctionBase
{
    /// <summary>
    /// Sine calculation values.
    /// </summary>
    /// <param name="t"> Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        // For example, t = 0.5 gives 1 - cos(π/4) ≈ 0.293.
        return 1 - Mathf.Cos(t * Mathf.PI / 2);
    }
}

/// <summary>
/// Exponential easing function.
/// </summary>
public class ExponentialEase : EasingFunctionBase
{
    /// <summary>
    /// Exponential calculation values.
    /// </summary>
    /// <param name="t"> Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        // 2^(10(t-1)) is about 0.001 at t = 0 rather than zero, so the start is pinned to exactly
        // 0.
        if(t == 0)
        {
            return 0;
        }
        t = t - 1;
        return Mathf.Pow(2,10 * t);
    }
}

/// <summary>
/// Elastic easing function.
/// </summary>
public class ElasticEase : EasingFunctionBase
{
    /// <summary>
    /// Elastic calculation values.
    /// </summary>
    /// <param name="t"> Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        if(t == 1)
        {
            return 1;
        }
        // The sine is shifted by a quarter period, so the curve equals 1 at t = 1. The factor
        // 2^(10(t-1)) shrinks the swings towards the start.
        float period = 0.3f;
        float s = period / 4;
        t = t - 1;
        return -(Mathf.Pow(2, 10 *t) * Mathf.Sin((t - s) * 2 * Mathf.PI / period));
    }
}

/// <summary>
/// Bounce easing function.
/// </summary>
public class BounceEase : EasingFunctionBase
{
    /// <summary>
    /// Bounce calculation values.
    /// </summary>
    /// <param name="timeProgress"> Normalized time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float timeProgress)
    {
        // The curve works on mirrored time, so the bounces sit near the start. The segments meet
        // at 1/2.75, 2/2.75 and 2.5/2.75 (about 0.36, 0.73 and 0.91).
        float t = 1-timeProgress;

        if (t < (1 / 2.75))
        {
            return 1-(7.5625f * t * t);
        }
        else if (t < (2 / 2.75))
        {
            t -= (1.5f / 2.75f);
            return 1-(7.5625f * t * t + 0.75f);
        }
        else if (t < (2.5 / 2.75))
        {
            t -= (2.25f / 2.75f);
            return 1-(7.5625f * t * t + .9375f);
        }
        else
        {
            t -= (2.625f / 2.75f);
            // At timeProgress 0, t is 1 and is shifted to 0.125/2.75. 7.5625 times its square is
            // 0.015625, so the result is exactly 0.
            return 1-(7.5625f * t * t + .984375f);
        } 
    }
}

/// <summary>
/// Back easing function.
/// </summary>
public class BackEase : EasingFunctionBase
{
    /// <summary>
    /// Back calculation values.
    /// </summary>
    /// <param name="t"> Time progress.</param>
    /// <returns>Normalized time progress with applied easing mode.</returns>
    protected override float Function(float t)
    {
        // This equals t³(s+1) - s·t² with s = 1.70158. It dips to about -0.1 near t = 0.42 before
        // ending at 1.
        return t * t * ((2.70158f * t) - 1.70158f);
    }
}

#endregion
