/*
 * Plays an impact sound when something hits the box and hides the box on deactivation; Activate
 * adds nothing to the base behaviour.
 */
using UnityEngine;

public class BigBox : Activator 
{
	#region members
	[SerializeField]
	private AudioClip hitSound;

	[SerializeField]
	private AudioClip hitSound2;

	protected bool switcher;

	#endregion
	
	#region methods

	public override void Activate ()
	{
		base.Activate ();


	}

	private void OnCollisionEnter(Collision _collision)
	{
		if(!audio.isPlaying)
		{
			// A sqrMagnitude above 100 means a relative speed above 10: hard hits play the first
			// clip from 0.3 s in, softer ones the second. A hit during a playing sound stays
			// silent.
			if(_collision.relativeVelocity.sqrMagnitude > 100)
			{
				audio.time = 0.3f;
				audio.clip = hitSound;
			}
			else
			{
				audio.clip = hitSound2;
			}
			audio.Play();	
		}
	}
	
	public override void Deactivate()
	{
		// The object is hidden before the base deactivation runs.
		gameObject.SetActive(false);
		base.Deactivate();
	}

	#endregion

	public override void UnableToActivate () {}
	public override void Revert () {}
} // BigBox
