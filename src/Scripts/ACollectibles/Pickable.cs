/*
 * A physics object that stays asleep and disabled until Activate. Activate wakes it with
 * continuous collision detection and enables an optional ScaleBehaviour in its children.
 * Deactivate and Restore stop it and disable that behaviour again. Restore also returns it to the
 * position and mass captured in Start, so Start must have run first.
 */
using UnityEngine;

public class Pickable : Activator, IRestoreable {
	[SerializeField]
	private bool disableAtRestore;
	private Vector3 basePosition;
	private float baseMass;
	private ScaleBehaviour scaleBehaviour;

	private void Start() {
		RestoreManager.Instance.AddComponent(this);

		basePosition = baseTransform.position;
		// Saved so Restore can undo any mass change made while in play.
		baseMass = baseRigidbody.mass;

		enabled = false;
		baseRigidbody.Sleep();

		scaleBehaviour = GetComponentInChildren<ScaleBehaviour>();
		if (scaleBehaviour != null) {
			scaleBehaviour.enabled = false;
		}
	}

	public override void Activate() {
		base.Activate();
		enabled = true;

		// Continuous detection reduces tunnelling while the object may move fast.
		baseRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		baseRigidbody.WakeUp();

		if (scaleBehaviour != null) {
			scaleBehaviour.enabled = true;
		}
	}

	public override void UnableToActivate() {
	}

	public override void Deactivate() {
		base.Deactivate();
		enabled = false;
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;
		// Velocities are zeroed before sleeping, so the body does not wake up moving.
		baseRigidbody.Sleep();

		if (scaleBehaviour != null) {
			scaleBehaviour.enabled = false;
		}
	}

	public override void Revert() {}

	public override void Restore() {
		base.Restore();

		enabled = false;

		if (scaleBehaviour != null) {
			scaleBehaviour.enabled = false;
		}

		baseTransform.position = basePosition;
		baseRigidbody.mass = baseMass;

		if (baseRigidbody != null) {
			baseRigidbody.velocity = Vector3.zero;
			baseRigidbody.angularVelocity = Vector3.zero;
		}

		if (disableAtRestore) {
			// The object is hidden on reset when flagged, rather than reappearing at its start.
			baseGameObject.SetActive(false);
		}
	}
}
