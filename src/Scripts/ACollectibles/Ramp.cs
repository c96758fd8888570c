/*
 * A pivoting ramp that launches a box. When the box stops touching the ramp, a kick sound plays
 * and the box gets an extra impulse along its current velocity. The first time the ramp turns more
 * than 15 degrees from its start, a move sound plays once. If the box falls below
 * floorLevelToReset in local y, Restore puts the ramp and the box back and re-arms both sounds.
 */
using UnityEngine;

public class Ramp : Activator, IRestoreable {
	[SerializeField]
	private Transform boxObject;
	private Quaternion baseRotation;
	private Vector3 baseBoxPosition;
	private Quaternion baseBoxRotation;
	[SerializeField]
	private AudioClip kickAudio;
	[SerializeField]
	private AudioClip moveAudio;
	[SerializeField]
	private float forceMultiplier = 0.5f;
	[SerializeField]
	private float floorLevelToReset = -7.13f;
	private float baseIntRotation;
	private bool soundPlayed;
	private bool released;
	private float restoreTime;


	/// <summary>
	/// Initializes this instance.
	/// </summary>
	protected override void Initialize() {
		base.Initialize();

		baseRotation = baseTransform.localRotation;
		// Stored as a raw 0..360 euler value for the 15-degree check in Update.
		baseIntRotation = baseTransform.localRotation.eulerAngles.z;

		baseBoxPosition = boxObject.localPosition;
		baseBoxRotation = boxObject.localRotation;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() {
		RestoreManager.Instance.AddComponent(this);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update() {
		if (boxObject.transform.localPosition.y < floorLevelToReset) {
			// After Restore the box is back above the floor, so this fires once per fall.
			Restore();
		}

		if (!soundPlayed) {
			if (Mathf.Abs(baseIntRotation - baseTransform.localRotation.eulerAngles.z) > 15) {
				gameObject.PlaySound(moveAudio, false, 1);
				soundPlayed = true;
			}
		}
	}

	/// <summary>
	/// Unusable.
	/// </summary>
	public override void UnableToActivate() {}

	/// <summary>
	/// Unusable.
	/// </summary>
	public override void Revert() {}

	/// <summary>
	/// Raises the collision exit event.
	/// </summary>
	/// <param name="_col"></param>
	private void OnCollisionExit(Collision _col) {
		if (_col.transform == boxObject) {
			// Exits in the first second after Restore are ignored, so moving the box back does not
			// fire a kick.
			if (restoreTime + 1f < Time.time) {
				gameObject.PlaySound(kickAudio, false, 1);
				// The impulse is velocity times forceMultiplier: (2,0,0) with 0.5 adds (1,0,0).
				boxObject.rigidbody.AddForce(boxObject.rigidbody.velocity * forceMultiplier, ForceMode.Impulse);
				released = true;
			}
		}
	}

	/// <summary>
	/// Restore this instance.
	/// </summary>
	public override void Restore() {
		base.Restore();

		baseRigidbody.angularVelocity = Vector3.zero;
		baseTransform.localRotation = baseRotation;
		released = false;

		boxObject.rigidbody.velocity = Vector3.zero;
		boxObject.rigidbody.angularVelocity = Vector3.zero;
		boxObject.localPosition = baseBoxPosition;
		boxObject.localRotation = baseBoxRotation;
		soundPlayed = false;
		// Start of the one-second window checked in OnCollisionExit.
		restoreTime = Time.time;
	}
}
