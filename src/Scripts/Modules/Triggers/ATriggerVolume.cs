using System;
using UnityEngine;

/// <summary>
/// Base for trigger components that react to colliders from chosen layers. They start disabled and
/// are switched on and off through the Activator calls.
/// </summary>
public abstract class ATriggerVolume : Activator
{
	[SerializeField]
	LayerMask activationLayers;

	#region Handlers
	//virtual method for Entering collider events|Override in childs
	protected virtual void TriggerEntered (Collider _collider)
	{
	}
	//virtual method for Exitting collider events|Override in childs
	protected virtual void TriggerExited (Collider _collider)
	{
	}
	
	//is invoked when another collider is entering this.trigger. Other is the Object that is inside
	void OnTriggerEnter(Collider _other)
	{
		// A layer passes when its bit is set in the mask. For example, layer 8 tests bit 1 << 8 =
		// 256.
		if((activationLayers.value & (1 << _other.gameObject.layer)) != 0)
		{
			TriggerEntered(_other);
		}
	}
	//is invoked when another collider is exiting this.trigger. Other is the Object that is leaving
	void OnTriggerExit(Collider _other)
	{
		if((activationLayers.value & (1 << _other.gameObject.layer)) != 0)
		{
			TriggerExited(_other);
		}
	}
	#endregion

	#region Implementation of IActivator

	public void setActivationLayers(LayerMask activationLayers)
	{
		this.activationLayers = activationLayers;
	}
	#endregion

	//All triggers should be turned off at the start of the game
	protected virtual void Start()
	{
		this.enabled = false;
	}

	#region Implementation of IActivable
	
	/// <summary>
	/// Runs base.Activate only when the component is disabled, so repeated calls do not repeat it.
	/// </summary>
	public override void Activate ()
	{
		if(this.enabled != true)
		{
			base.Activate ();
			this.enabled = true;
		}
	}
	
	public override void UnableToActivate ()
	{
	}
	
	/// <summary>
	/// Unlike Activate, this always calls base and disables, even when already disabled.
	/// </summary>
	public override void Deactivate ()
	{
		base.Deactivate ();
		this.enabled = false;
	}
	
	public override void Revert ()
	{
	}

	#endregion

	#region Implementation of IRestoreable
	
	/// <summary>
	/// Restoring puts the trigger back in its disabled starting state.
	/// </summary>
	public override void Restore ()
	{
		base.Restore ();
		this.enabled = false;
	}
	
	#endregion
}
