using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to generated and control a group of animations, implements the the preformance of a linear program.
/// </summary>
public class Storyboard : MonoBehaviour
{
    /// <summary>
    /// Animation progress status.
    /// </summary>
    public bool IsEnabled;

    /// <summary>
    /// All included animations.
    /// </summary>
    public List<SimpleAnimationBase> Children = new List<SimpleAnimationBase>();

    public event EventHandler Completed;


    /// <summary>
    /// Auto destroy after stop animation.
    /// </summary>
    public bool IsDestroyOnStop = true;

    /// <summary>
    /// Event Raised on a completion of the Storyboard.
    /// </summary>
    protected virtual void OnCompleted()
    {
        EventHandler handler = this.Completed;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Begin storyboard, initialize animations.
    /// </summary>
    public void Begin()
    {
        this.IsEnabled = true;
        // Only children present at this call are initialised, so add every animation before
        // calling Begin.
        foreach (SimpleAnimationBase sa in this.Children)
        {
            sa.InitAnimation();
        }
    }

    /// <summary>
    /// Auto run function.
    /// </summary>
    private void Update()
    {
        if (!this.IsEnabled)
        {
            return;
        }

        // noneEnabled stays true when no child is enabled, so an empty Children list completes on
        // the first Update. An animation that ends during this frame is still counted as enabled,
        // so completion follows one frame later.
        bool noneEnabled = true;
        foreach (SimpleAnimationBase animation in this.Children)
        {
            if (animation.IsEnabled)
            {
                noneEnabled = false;
                animation.OnTick(Time.deltaTime);
            }
        }

        if (noneEnabled)
        {
            this.IsEnabled = false;
            this.OnCompleted();
            // The storyboard is destroyed after completion regardless of IsDestroyOnStop.
            NGUITools.Destroy(this);
        }
    }

    /// <summary>
    /// Stop animation.
    /// </summary>
    public void Stop()
    {
        // Stopping does not raise Completed.
        this.IsEnabled = false;
        if (this.IsDestroyOnStop)
        {
            NGUITools.Destroy(this);
        }
    }
}
