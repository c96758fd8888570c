/*
 * A wheel the player turns by physics that settles on multiples of 90 degrees once released. Angle
 * tracking and wheel sounds work as in the mirror: per-step deltas are unwrapped into an
 * accumulated angle. While nothing touches it, the wheel turns toward the nearest multiple of 90
 * at 20 degrees per second and snaps exactly once within 5. IsActive reports whether the current
 * world rotation is within 10 degrees of correctAngle.
 */
using UnityEngine;

public class PositionWheel : ACollisionVolume, IRestoreable {
	public bool IsActive {
		get {
			int angle = (int)baseTransform.rotation.eulerAngles.z;
			// World z above 350 is treated as negative, so 355 counts as -5 and can match a
			// correctAngle of 0.
			if (angle > 350) {
				angle -= 360;
			}

			// After truncating to int, 95.7 becomes 95, which is within 10 of 90 and so true.
			return Mathf.Abs(angle - correctAngle) < 10 ? true : false;
		}
	}
	[SerializeField]
	private float maxAngularVelocity = 0.5f;
	private bool isColliding;

	[SerializeField]
	private AudioClip wheelSound;
	[SerializeField]
	private float soundAngleStep = 5f;
	[SerializeField]
	private float minMovePitch = 0.8f;
	[SerializeField]
	private float maxMovePitch = 1.2f;
	private float soundAngle;

	[SerializeField]
	private int correctAngle = 90;
	private float angle;
	private float lastAngle;

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	protected override void Initialize() {
		base.Initialize();

		baseRigidbody.maxAngularVelocity = maxAngularVelocity;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start() {
		base.Start();

		RestoreManager.Instance.AddComponent(this);

		// FixedUpdate waits for something to enable the component.
		enabled = false;
		baseRigidbody.Sleep();
	}

	/// <summary>
	/// Fixeds the update.
	/// </summary>
	private void FixedUpdate() {
		#region Sound Related
		float curr = baseTransform.rotation.eulerAngles.z;
		float diff = curr - lastAngle;
		lastAngle = curr;

		if (diff > 300)
			diff -= 360;
		else if (diff < -300)
			diff += 360;

		// Unwrapped, so 359 followed by 1 adds 2 rather than -358.
		angle += diff;

		if (Mathf.Abs(soundAngle - angle) > soundAngleStep) {
			soundAngle = angle;
			gameObject.PlaySound(wheelSound, false, 1);
			audio.pitch = Mathf.Lerp(minMovePitch, maxMovePitch, Mathf.Abs(baseRigidbody.angularVelocity.z) / maxAngularVelocity);
		}
		#endregion

		// Any collision, not only the player, holds the wheel where it is.
		if (!isColliding) {
			// For example, an angle of 130 rounds to 90 and is 40 off, so the wheel turns at -20
			// degrees per second until within 5.
			if (Mathf.Abs(Mathf.Round(angle / 90) * 90 - angle) > 5) {
				float angle90 = Mathf.Round(angle / 90) * 90;
				float dir = angle90 > angle ? 1 : -1;
				baseTransform.Rotate(new Vector3(0, 0, Time.deltaTime * 20 * dir), Space.Self);
			}
			else {
				float newAngle = Mathf.Round(angle / 90) * 90;
				// The snap writes world rotation, and the next step's delta picks up the small
				// correction.
				baseTransform.rotation = Quaternion.Euler(0, 0, newAngle);
			}
		}
	}

	/// <summary>
	/// Collisions the entered.
	/// </summary>
	/// <param name="_collision">_collision.</param>
	protected override void CollisionEntered(Collision _collision) {
		isColliding = true;
	}

	/// <summary>
	/// Collisions the exited.
	/// </summary>
	/// <param name="_collision">_collision.</param>
	protected override void CollisionExited(Collision _collision) {
		//Fix fast wheel movement from crazy player
		isColliding = false;
	}

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public override void Activate() {
		base.Activate();
		baseRigidbody.WakeUp();
	}

	/// <summary>
	/// Deactivate this instance.
	/// </summary>
	public override void Deactivate() {
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		base.Deactivate();
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;
		baseRigidbody.Sleep();
	}

	/// <summary>
	/// Restore this instance.
	/// </summary>
	public override void Restore() {
		base.Restore();
		baseTransform.rotation = Quaternion.identity;
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;

		enabled = false;
	}
}
