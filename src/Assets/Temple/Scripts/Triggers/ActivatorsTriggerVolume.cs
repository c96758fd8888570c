/*
 * Trigger that, on its first entry, applies one action to a list of activators: revert, activate,
 * or else deactivate. Each listed object is expanded to all the Activator components on it,
 * skipping this one. Restore clears the one-shot flag and restores the listed activators, and
 * Start registers this volume with RestoreManager.
 */
using UnityEngine;

public class ActivatorsTriggerVolume : ATriggerVolume, IRestoreable
{	
	[SerializeField] private Activator[] activators;
	
	[SerializeField] private ActivatorAction action;
	
	/// <summary>
	/// One-shot guard: later entries are ignored until Restore.
	/// </summary>
	private bool activated = false;
	
	protected override void Start()
    {
        base.Start();
        RestoreManager.Instance.AddComponent(this);
    }
	
	protected override void TriggerEntered(Collider _collider)
	{
		if (activated)
		{
			return;
		}
		
		activated = true;
		if (action == ActivatorAction.REVERT)
		{
            Debug.Log("REVERT!!!");
			for (int i = 0; i < activators.Length; i++)
			{
				RevertActivator(activators[i]);
			}
		}
		else if (action == ActivatorAction.ACTIVATE)
		{
            Debug.Log("ACTIVATE!!!");
            if (activationSound != null)
            {
                gameObject.PlaySound(activationSound, loopSound, 1.0f);
            }

			for (int i = 0; i < activators.Length; i++)
			{
				ActivateActivator(activators[i]);
			}		
		}
		else
		{
			// Any action other than REVERT or ACTIVATE deactivates.
			for (int i = 0; i < activators.Length; i++)
			{
				DeactivateActivator(activators[i]);
			}	
		}
	}
	
	protected void RevertActivator(Activator _activator)
	{
		if (_activator == null)
		{
			return;
		}
		
		// If this volume lists itself, nothing on its own object is touched.
		if (_activator != this)
		{
			Activator[] myActivators = _activator.GetComponents<Activator>();
			for (int i = 0; i < myActivators.Length; i++)
			{
				if (myActivators[i] != this)
				{
					myActivators[i].Revert();
				}
			}
		}
	}

    /// <summary>
    /// Activates every Activator component on each listed object, this one included if listed, and
    /// ignores the one-shot flag.
    /// </summary>
    public void ActivateAllActivators() {
        for (int i=0; i < activators.Length; i++) {
            ActivateActivatorHACKED(activators[i]);
        }
    }

    protected void ActivateActivatorHACKED(Activator _activator) {
        {
            Activator[] myActivators = _activator.GetComponents<Activator>();
            for (int i = 0; i < myActivators.Length; i++)
            {
                Debug.Log("ODPALA!");
                myActivators[i].Activate();
            }
        }
    }
	
	protected void ActivateActivator(Activator _activator)
	{
		if (_activator == null)
		{
			return;
		}
		
		if (_activator != this)
		{
			Activator[] myActivators = _activator.GetComponents<Activator>();
			for (int i = 0; i < myActivators.Length; i++)
			{
				if (myActivators[i] != this)
				{
					myActivators[i].Activate();
				}
			}
		}
	}
	
	protected void DeactivateActivator(Activator _activator)
	{
		if (_activator == null)
		{
			return;
		}
		
		if (_activator != this)
		{
			Activator[] myActivators = _activator.GetComponents<Activator>();
			for (int i = 0; i < myActivators.Length; i++)
			{
				if (myActivators[i] != this)
				{
					myActivators[i].Deactivate();
				}
			}
		}
	}
	
	protected void RestoreActivator(Activator _activator)
	{
		if (_activator == null)
		{
			return;
		}
		
		// Another object's activator gets a single Restore call; when this volume lists itself,
		// its sibling Activators are restored instead, except this one and any that are
		// IRestoreable.
		if (_activator != this)
		{
			_activator.Restore();
		}
		else
		{
			Activator[] myActivators = _activator.GetComponents<Activator>();
			for (int i = 0; i < myActivators.Length; i++)
			{
				if ((myActivators[i] != this) && (!(myActivators[i] is IRestoreable)))
				{
					myActivators[i].Restore();
				}
			}
		}
	}

    public override void Restore()
    {
        base.Restore();

        activated = false;
        for (int i = 0; i < activators.Length; i++)
        {
            if (activators[i] != null)
            {
                RestoreActivator(activators[i]);
            }
        }
    }
}
