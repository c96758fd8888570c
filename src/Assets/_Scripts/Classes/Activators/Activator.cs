/*
 * Base for scene objects that respond to activation. Activate plays an optional activation sound,
 * looping if loopSound is set. Deactivate and Restore stop the object's sounds, but only when an
 * activation sound is assigned. Subclasses override these methods and call the base versions.
 */
using UnityEngine;

[System.Serializable]
public abstract class Activator : ABaseObject, IActivator
{

    [SerializeField]
    public AudioClip		activationSound;
    [SerializeField]
    protected bool 			loopSound;


    public virtual void Activate()
    {
        if (activationSound != null)
        {
            gameObject.PlaySound(activationSound, loopSound);
        }
    }

    public abstract void UnableToActivate();
    public abstract void Revert();

    public virtual void Deactivate()
    {
        if (activationSound != null)
        {
            gameObject.StopPlayingSounds();
        }
    }

    public virtual void Restore()
    {
        if (activationSound != null)
        {
            gameObject.StopPlayingSounds();
        }
    }
}
