/*
 * A target that passes activation on to child activators when lit and reverts them when the light
 * leaves. isActive turns repeated Activate calls into no-ops until Deactivate or Revert.
 * isSingleActivate allows only one activation until Restore clears the flags and restores the
 * children.
 */
using UnityEngine;

public class LightActivator : Activator, IRestoreable 
{
	#region variables
	// Reference variables
	[SerializeField]
	private Activator[] toActivate;
	private bool isActive;

	[SerializeField]
	private bool isSingleActivate;

	private bool isDONE;
	
	#endregion
	
	#region methods
	// Local methods
	public override void Activate ()
	{
		// The single-use flag is set before the isActive check, so a call made while already
		// active still uses up the one activation.
		if(isSingleActivate)
		{
			if(isDONE)
				return;
			isDONE = true;
		}

		if(isActive)
			return;

		base.Activate ();
		isActive = true;

		for (int _i = 0; _i < toActivate.Length; _i++)
		{
			if(toActivate[_i] != null)
				toActivate[_i].Activate();
		}
	}
	
	public override void Deactivate()
	{
		// Unlike Revert, this runs the base deactivation and reverts the children even when not
		// active.
		base.Deactivate();

		isActive = false;

		for (int _i = 0; _i < toActivate.Length; _i++)
		{
			if(toActivate[_i] != null)
				toActivate[_i].Revert();
		}
	}
	#endregion

	/// <summary>
	/// Reverts the children only if active, and skips the base call.
	/// </summary>
	public override void Revert()
	{
		if(!isActive)
			return;

		isActive = false;
		
		for (int _i = 0; _i < toActivate.Length; _i++)
		{
			if(toActivate[_i] != null)
				toActivate[_i].Revert();
		}
	}

	public override void Restore ()
	{
		base.Restore ();
		
		isActive = false;
		isDONE = false;
		
		for (int _i = 0; _i < toActivate.Length; _i++)
		{
			if(toActivate[_i] != null)
				toActivate[_i].Restore();
		}
	}
	public override void UnableToActivate () {}
} // LightActivator
