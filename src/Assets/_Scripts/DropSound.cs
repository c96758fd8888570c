/*
 * Plays a landing sound when this rigidbody hits a roughly upward-facing surface of something
 * other than the player at more than 2 units per second. It allows at most one sound every 2
 * seconds of real time.
 */
using UnityEngine;


public class DropSound : MonoBehaviour
{
	#region variables
	// Reference variables

	[SerializeField]
	private AudioClip dropClip;

	private float lastSoundTime;
	
	#endregion
	
	#region methods
	// Activation methods
	private void OnCollisionEnter(Collision _collision)
	{
		// A dot product above 0.5 means the first contact normal is within 60 degrees of straight
		// up.
		if(_collision.gameObject.layer != LayersDefined.PLAYER && Vector3.Dot(_collision.contacts[0].normal, Vector3.up) > 0.5f)
		{
			if(rigidbody.velocity.magnitude > 2.0f)
			{
				PlayDropSound();	
			}
		}
	}

	#endregion
	
	#region extern methods
	public void PlayDropSound()
	{
		// lastSoundTime starts at 0, so no sound plays during the first 2 seconds after startup.
		if(lastSoundTime + 2 < Time.realtimeSinceStartup)
		{
			lastSoundTime = Time.realtimeSinceStartup;
			gameObject.PlaySound(dropClip, false, 1f);
		}
	}
	#endregion
} // DropSound
