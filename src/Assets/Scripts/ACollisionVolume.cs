using UnityEngine;

/// <summary>
/// Base for components that react to collisions from chosen layers. They start disabled and are
/// switched on and off through the Activator calls.
/// </summary>
public abstract class ACollisionVolume : Activator {

	[SerializeField]
	LayerMask activationLayers;

	#region Handlers
	//virtual method for Entering collider events|Override in childs
	protected virtual void CollisionEntered (Collision _collision)
	{
	}
	//virtual method for Exitting collider events|Override in childs
	protected virtual void CollisionExited (Collision _collision)
	{
	}
	
	//is invoked when another collider starts touching this collider. Other holds the collision data
	void OnCollisionEnter(Collision _other)
	{
		// A layer passes when its bit is set in the mask. For example, layer 8 tests bit 1 << 8 =
		// 256.
		if((activationLayers.value & (1 << _other.gameObject.layer)) != 0)
		{
			CollisionEntered(_other);
		}
	}
	//is invoked when another collider stops touching this collider. Other holds the collision data
	void OnCollisionExit(Collision _other)
	{
		if((activationLayers.value & (1 << _other.gameObject.layer)) != 0)
		{
			CollisionExited(_other);
		}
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
	/// Restoring puts the volume back in its disabled starting state.
	/// </summary>
	public override void Restore ()
	{
		base.Restore ();
		this.enabled = false;
	}

	#endregion
}
