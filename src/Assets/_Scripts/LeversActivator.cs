/*
 * Fires its activators when every listed lever is in its required state. Levers call CheckLevers
 * after each move; if all match, the toActivate list is activated and then the toDeactivate list
 * is deactivated.
 */
using UnityEngine;

public class LeversActivator : ABaseObject 
{
	#region variables
	// Required variables
	[System.Serializable]
	class LeverToState
	{
		public Lever lever;
		public LeverState state;
	}
	
	// Reference variables
	[SerializeField]
	private LeverToState[] leversCorrectStates;

	[SerializeField]
	private Activator[] toActivate;

	[SerializeField]
	private Activator[] toDeactivate;

	#endregion
	
	#region methods
	// Local methods
	public void CheckLevers()
	{
		for(int _i = 0; _i < leversCorrectStates.Length; _i++)
		{
			// Any mismatch ends the check; an empty list matches at once.
			if(leversCorrectStates[_i].lever.CurrentState != leversCorrectStates[_i].state)
				return;
		}

		Activate();
	}

	private void Activate()
	{
		for(int _i = 0; _i < toActivate.Length; _i++)
		{
			toActivate[_i].Activate();
		}

		for(int _i = 0; _i < toDeactivate.Length; _i++)
		{
			toDeactivate[_i].Deactivate();
		}
	}

	#endregion
} // LeversActivator
