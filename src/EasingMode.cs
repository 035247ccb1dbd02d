/*
 * Selects where an easing curve applies: at the start, at the end, at both, or out then in.
 */
using UnityEngine;

public enum EasingMode
{
    EaseIn,
    EaseOut,
    EaseInOut,
    EaseOutIn,
}
