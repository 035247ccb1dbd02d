/*
 * Tests the animation and helper code: storyboards driven by the engine's frame loop, the easing
 * curves, the choice of screen profile and score formatting. The assembly attribute below turns
 * off parallel test runs, because the tests in this assembly share static engine state, the
 * swapped console and a static screen configurator.
 */
using System;
using Assets.Sources.Scripts;
using Assets.Sources.Scripts.Controll;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AnimationTests
{
    /// <summary>
    /// Builds a storyboard on a new GameObject and begins it, so later Engine.Run calls advance the
    /// given animations.
    /// </summary>
    private static Storyboard Board(params SimpleAnimationBase[] animations)
    {
        var storyboard = new GameObject("animated").AddComponent<Storyboard>();
        storyboard.Children.AddRange(animations);
        storyboard.Begin();
        return storyboard;
    }

    [Fact]
    public void StoryboardRunsItsAnimationsThroughTheFrameLoop()
    {
        Engine.Reset();
        float value = 0;
        Vector3 position = Vector3.zero;
        bool completed = false;
        var number = new DoubleAnimation { Duration = TimeSpan.FromSeconds(0.4), From = 10, To = 20, EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut } };
        number.Tick += v => value = (float)v;
        var move = new Vector3Animation { Duration = TimeSpan.FromSeconds(1), From = Vector3.zero, To = new Vector3(2, 4, 0), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseIn } };
        move.Tick += v => position = (Vector3)v;
        Storyboard storyboard = Board(number, move);
        storyboard.Completed += (s, e) => completed = true;
        Engine.Run(0.2f);
        // At 0.2 s the number animation is halfway through. Quadratic ease-out gives 1 − (1 −
        // 0.5)² = 0.75, so the value is 10 + 10 × 0.75 = 17.5.
        Assert.Equal(17.5f, value, 2);
        Engine.Run(0.3f);
        // At 0.5 s the 0.4 s number animation is past its end and holds at To. The cubic ease-in
        // move is at 0.5³ = 0.125, so x = 2 × 0.125 and y = 4 × 0.125.
        Assert.Equal(20f, value);
        Assert.Equal(0.25f, position.x, 2);
        Assert.Equal(0.5f, position.y, 2);
        Assert.False(completed);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(2, 4, 0).ToString(), position.ToString());
        Assert.True(completed);
        // Once finished, the storyboard's object is destroyed, which the overloaded == reports as
        // equal to null.
        Assert.True(storyboard == null);

        float back = 0;
        var reverse = new DoubleAnimation { Duration = TimeSpan.FromSeconds(0.2), From = 0, To = 1, AutoReverse = true, EasingFunction = new Linear() };
        reverse.Tick += v => back = (float)v;
        Board(reverse);

        Quaternion rotation = new Quaternion();
        var turn = new QuaternionAnimation { Duration = TimeSpan.FromSeconds(1), From = new Quaternion(0, 0, 0, 1), To = new Quaternion(0, 0, 0, 0), EasingFunction = new Linear() };
        turn.Tick += v => rotation = (Quaternion)v;
        Board(turn);
        Quaternion returned = new Quaternion();
        var turnBack = new QuaternionAnimation { Duration = TimeSpan.FromSeconds(1), From = new Quaternion(0, 0, 0, 1), To = new Quaternion(0, 0, 0, 0), AutoReverse = true, EasingFunction = new Linear() };
        turnBack.Tick += v => returned = (Quaternion)v;
        Board(turnBack);

        // All three boards start together, so the readings fall at 0.5, 1.1 and 1.5 s. These are
        // halfway through the turn; past both the 0.4 s round trip of reverse and the end of the
        // turn; and within turnBack's reverse leg.
        Engine.Run(0.5f);
        Assert.Equal(0.5f, rotation.w, 2);
        Engine.Run(0.6f);
        Assert.Equal(0f, back);
        Assert.Equal(0f, rotation.w);
        Engine.Run(0.4f);
        Assert.Equal(0.48f, returned.w, 2);
    }

    [Theory]
    [InlineData(typeof(QuadraticEase), EasingMode.EaseOut, 0.25f, 0.4375f)]
    [InlineData(typeof(QuadraticEase), EasingMode.EaseInOut, 0.25f, 0.125f)]
    [InlineData(typeof(QuadraticEase), EasingMode.EaseInOut, 0.75f, 0.875f)]
    [InlineData(typeof(CubicEase), EasingMode.EaseOutIn, 0.25f, 0.4375f)]
    [InlineData(typeof(SineEase), EasingMode.EaseIn, 0.5f, 0.293f)]
    [InlineData(typeof(ExponentialEase), EasingMode.EaseIn, 0f, 0f)]
    [InlineData(typeof(ElasticEase), EasingMode.EaseIn, 1f, 1f)]
    [InlineData(typeof(CustomElasticEase), EasingMode.EaseIn, 0.9999f, 1f)]
    [InlineData(typeof(BounceEase), EasingMode.EaseIn, 0f, 0f)]
    [InlineData(typeof(BackEase), EasingMode.EaseIn, 0.42f, -0.1f)]
    public void EasingModesShapeTheProgress(Type easing, EasingMode mode, float progress, float expected)
    {
        // The expected values match the usual curves. For example, quadratic ease-in-out at 0.25
        // is 0.5 × (2 × 0.25)² = 0.125, cubic ease-out-in at 0.25 is 0.5 × (1 − 0.5³) = 0.4375 and
        // sine ease-in at 0.5 is 1 − cos(π/4) ≈ 0.293. Precision 2 compares after rounding to two
        // decimals.
        var function = (EasingFunctionBase)Activator.CreateInstance(easing);
        function.EasingMode = mode;
        Assert.Equal(expected, function.FunctionAndMode(progress), 2);
    }

    [Theory]
    [InlineData(1080, 1920, "FullHD", "FullHD/")]
    [InlineData(480, 700, "Low", "Standart/")]
    [InlineData(480, 800, "Standart", "Standart/")]
    [InlineData(1440, 2960, "Large", "Large/")]
    public void ScreenProfileIsTheFirstWhoseHeightHoldsTheScreen(int width, int height, string name, string path)
    {
        // According to the data, a 700-pixel height takes the Low profile, which shares the
        // Standart/ path, while an 800-pixel height takes Standart itself.
        SizeScreenConfigurator.SetScreenInfo(new Vector2(width, height));
        Assert.Equal(name, SizeScreenConfigurator.ScreenInfo.Name);
        Assert.Equal(path, SizeScreenConfigurator.ScreenInfo.Path);
    }

    [Theory]
    [InlineData(12345, "12 345")]
    [InlineData(999, "999")]
    [InlineData(1234567, "1 234 567")]
    public void ScoreIsGroupedByThousands(int score, string text)
    {
        // Digits are grouped in threes from the right with spaces, and numbers under 1000 get no
        // separator.
        Assert.Equal(text, StringFormating.FormatingValue(score));
    }
}
