/*
 * A player-turned mirror wheel that, once lit, casts a reflected light ray each physics step and
 * passes the light on. The wheel rotates only about Z, only while the player touches it, and stays
 * within maxAngleOffset degrees of its start angle. An upstream mirror lights it through
 * ActivateReflection. The raycast then either lights the next Mirror through ActivateReflection,
 * building a chain, or activates a LightActivator. When the ray moves off a target, that target is
 * deactivated or reverted, and DeactivateReflection tears down everything downstream.
 */
using UnityEngine;

public class Mirror : ACollisionVolume, IRestoreable {
	[SerializeField]
	private float maxAngularVelocity = 0.5f;
	/// <summary>
	/// Set only by collisions with the player layer; while it is false, FixedUpdate zeroes angular
	/// velocity, so the wheel turns only while pushed.
	/// </summary>
	private bool isColliding;

	[SerializeField]
	private AudioClip wheelSound;
	[SerializeField]
	private float soundAngleStep = 5f;
	[SerializeField]
	private float minMovePitch = 0.8f;
	[SerializeField]
	private float maxMovePitch = 1.2f;
	/// <summary>
	/// Accumulated angle at which the wheel sound last played.
	/// </summary>
	private float soundAngle;

	[SerializeField]
	private int maxAngleOffset = 90;
	private float startAngle;
	private float maxAngle;
	private float minAngle;
	/// <summary>
	/// Unwrapped rotation built from per-step deltas, so it can be compared with minAngle and
	/// maxAngle without 0/360 wrap-around.
	/// </summary>
	private float angle;
	private float lastAngle;
	private Quaternion baseRotation;

	private Vector3 reflectionPoint = Vector3.zero;
	private Vector3 reflectionDirection = Vector3.zero;
	private bool rayActive;
	[SerializeField]
	private Transform ray;
	[SerializeField]
	private Renderer rayRenderer;
	private RaycastHit hitInfo;
	/// <summary>
	/// Only colliders on layers whose bits are set in this mask can stop the reflection ray.
	/// </summary>
	private readonly int lightMask = 788224;
	/// <summary>
	/// Downstream mirror this ray currently lights.
	/// </summary>
	private Mirror lastMirror;
	private LightActivator lightActivator;
	/// <summary>
	/// Upstream mirror that lit this one; the ray is not allowed to light it back.
	/// </summary>
	private Mirror incomingReflectionMirror;


	/// <summary>
	/// Activates the reflection.
	/// </summary>
	/// <param name="_incommingMirror">_incomming mirror.</param>
	/// <param name="_point">_point.</param>
	/// <param name="_normal">_normal.</param>
	public void ActivateReflection(Mirror _incommingMirror, Vector3 _point, Vector3 _normal) {
		// Called every physics step while an upstream ray hits this mirror, so the point and
		// direction follow either mirror as it turns.
		reflectionPoint = _point;
		reflectionDirection = _normal;
		incomingReflectionMirror = _incommingMirror;

		// FixedUpdate positions and stretches the ray along its up axis, so that axis must match
		// the direction.
		ray.transform.up = reflectionDirection;
		rayRenderer.enabled = true;
		rayActive = true;
	}

	/// <summary>
	/// Deactivates the reflection.
	/// </summary>
	public void DeactivateReflection() {
		incomingReflectionMirror = null;

		//Mirror is reflecting on itself, prevent cyclic deactivation between mirrors.
		if (lastMirror == this || lastMirror == incomingReflectionMirror) {
			lastMirror = null;
		}

		// The downstream DeactivateReflection recurses through its own lastMirror, which clears
		// the whole chain beyond this mirror.
		if (lastMirror != null) {
			lastMirror.DeactivateReflection();
			lastMirror = null;
		}

		if (lightActivator != null) {
			lightActivator.Revert();
			lightActivator = null;
		}

		rayRenderer.enabled = false;
		rayActive = false;
	}


	/// <summary>
	/// Initializes this instance.
	/// </summary>
	protected override void Initialize() {
		base.Initialize();

		baseRotation = baseTransform.localRotation;

		baseRigidbody.maxAngularVelocity = maxAngularVelocity;

		//0-360 to 180,-180
		startAngle = baseTransform.localRotation.eulerAngles.z;
		// Values above 300 are shifted to negatives. For example, 330 becomes -30, which with the
		// default offset of 90 gives limits of -120 and 60.
		if (startAngle > 300) {
			startAngle -= 360;
		}
		else if (startAngle < -300) {
			startAngle += 360;
		}

		minAngle = startAngle - maxAngleOffset;
		maxAngle = startAngle + maxAngleOffset;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start() {
		base.Start();

		RestoreManager.Instance.AddComponent(this);

		// FixedUpdate does not run until something re-enables the component.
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

		// Undoes the 0/360 jump. Going from 359 to 1 gives a diff of -358, which becomes +2.
		if (diff > 300)
			diff -= 360;
		else if (diff < -300)
			diff += 360;

		angle += diff;

		// A sound plays each time the wheel turns more than soundAngleStep degrees past the last
		// sound. Pitch follows speed; with the defaults, half of maxAngularVelocity gives a pitch
		// of 1.0.
		if (Mathf.Abs(soundAngle - angle) > soundAngleStep) {
			soundAngle = angle;
			gameObject.PlaySound(wheelSound, false, 1);
			audio.pitch = Mathf.Lerp(minMovePitch, maxMovePitch, Mathf.Abs(baseRigidbody.angularVelocity.z) / maxAngularVelocity);
		}
		#endregion

		#region Clamp and Stop
		// With no player contact, or at a limit, the wheel is stopped.
		if (!isColliding || angle >= maxAngle || angle <= minAngle) {
			//Stop Wheel
			baseRigidbody.angularVelocity = Vector3.zero;

			//Clamp
			if (angle >= maxAngle || angle <= minAngle) {
				angle = Mathf.Clamp(angle, minAngle, maxAngle);
				baseTransform.localRotation = Quaternion.Euler(0, 0, angle);
				// lastAngle is re-read after the snap so the next step does not count the clamp as
				// movement.
				lastAngle = baseTransform.rotation.eulerAngles.z;
			}
		}
		#endregion

		if (!rayActive) {
			rayRenderer.enabled = false;
			return;
		}


		float length = 30;
		// Length stays 30 on a miss and becomes the hit distance otherwise.
		if (Physics.Raycast(reflectionPoint, reflectionDirection, out hitInfo, length, lightMask)) {
			rayRenderer.enabled = true;

			// A hit on layer 18 is resolved to the Mirror in the hit collider's parents.
			if (hitInfo.collider.gameObject.layer == 18) {
				Mirror _previousMirror = lastMirror;
				lastMirror = hitInfo.collider.GetComponentInParent<Mirror>();

				//Mirror is reflecting on itself, prevent cyclic deactivation between mirrors.
				if (lastMirror == this || lastMirror == incomingReflectionMirror) {
					lastMirror = null;
				}

				// The previous target is torn down only if it changed, so a steady hit is not
				// rebuilt every step.
				if (_previousMirror != null && _previousMirror != lastMirror) {
					_previousMirror.DeactivateReflection();
				}

				if (lastMirror != null) {
					// The incoming direction is reflected about the surface normal and sent on,
					// together with the hit point.
					lastMirror.ActivateReflection(this, hitInfo.point, Vector3.Reflect(reflectionDirection, hitInfo.normal).normalized);
				}

				if (lightActivator != null) {
					lightActivator.Revert();
					lightActivator = null;
				}
			}
			else if (hitInfo.collider.gameObject.layer == 19) {
				if (lastMirror != null) {
					lastMirror.DeactivateReflection();
					lastMirror = null;
				}

				LightActivator _previousActivator = lightActivator;
				lightActivator = hitInfo.collider.GetComponentInParent<LightActivator>();
				if (_previousActivator != null && _previousActivator != lightActivator) {
					_previousActivator.Revert();
				}

				if (lightActivator != null) {
					// Activate is called every step while the ray stays on the activator.
					lightActivator.Activate();
				}
			}
			else {
				// Any other surface blocks the ray and ends both kinds of downstream target.
				if (lastMirror != null) {
					lastMirror.DeactivateReflection();
					lastMirror = null;
				}
				if (lightActivator != null) {
					lightActivator.Revert();
					lightActivator = null;
				}
			}

			length = (reflectionPoint - hitInfo.point).magnitude;
		}
		else {
			// A miss clears all downstream targets.
			rayRenderer.enabled = false;

			if (lastMirror != null) {
				lastMirror.DeactivateReflection();
				lastMirror = null;
			}
			if (lightActivator != null) {
				lightActivator.Revert();
				lightActivator = null;
			}
		}

		// The ray is centred half a length along its up axis and scaled in y by the length.
		ray.transform.position = reflectionPoint + ray.transform.up * length / 2;
		ray.transform.localScale = new Vector3(1, length, 1);
	}

	/// <summary>
	/// Collisions the entered.
	/// </summary>
	/// <param name="_collision">_collision.</param>
	protected override void CollisionEntered(Collision _collision) {
		// Only the player layer counts, so other bodies touching the wheel do not let it turn.
		if (_collision.gameObject.layer == LayersDefined.PLAYER) {
			isColliding = true;
		}
	}

	/// <summary>
	/// Collisions the exited.
	/// </summary>
	/// <param name="_collision">_collision.</param>
	protected override void CollisionExited(Collision _collision) {
		//Fix fast wheel movement from crazy player
		if (_collision.gameObject.layer == LayersDefined.PLAYER) {
			isColliding = false;
		}
	}

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public override void Activate() {
		base.Activate();

		// Frees only Z rotation, so the wheel can spin in place.
		baseRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		baseRigidbody.WakeUp();
	}

	/// <summary>
	/// Deactivate this instance.
	/// </summary>
	public override void Deactivate() {
		baseRigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}

	/// <summary>
	/// Restore this instance.
	/// </summary>
	public override void Restore() {
		base.Restore();

		// Rotation and both angle trackers are reset together, so the next step measures no jump.
		baseTransform.localRotation = baseRotation;
		angle = startAngle;
		lastAngle = baseRotation.eulerAngles.z;

		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;

		enabled = false;
	}
}
