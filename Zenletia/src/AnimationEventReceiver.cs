using System;
using UnityEngine;

/// <summary>
/// Sits on an Animator's object and hands the events of its animation clips on to the
/// subscribers of OnAnimationTrigger; the subscribers tell the events apart by stringParameter.
/// </summary>
public class AnimationEventReceiver : MonoBehaviour
{
    public event Action<AnimationEvent> OnAnimationTrigger;

    /// <summary>
    /// The function an animation clip's event names.
    /// </summary>
    public void AnimationTrigger(AnimationEvent animationEvent)
    {
        if (OnAnimationTrigger != null)
        {
            OnAnimationTrigger(animationEvent);
        }
    }
}
