/*
 * Drives the legacy Animation component. Activation enables it and plays the default clip. A
 * failed activation plays a named clip instead. Deactivation stops and disables it, and Restore
 * rewinds it to the start.
 */
using UnityEngine;

public class AnimationActivator : Activator
{
    [SerializeField]
    string unableToActivateAnimation;

    public override void Activate()
    {
        base.Activate();

        animation.enabled = true;
        animation.Play();
    }

    public override void UnableToActivate()
    {
        // An empty name means a failed activation gives no animated feedback.
        if (unableToActivateAnimation.Length > 0)
        {
            animation.enabled = true;
            animation.Play(unableToActivateAnimation);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();

        animation.Stop();
        animation.enabled = false;
    }

    public override void Revert()
    {
        //no revertion        
    }

    public override void Restore()
    {
        base.Restore();
        // The component is enabled only long enough to rewind, so it stays off until the next
        // Activate.
        animation.enabled = true;
        animation.ResetToBegining();
        animation.enabled = false;
    }
}
