/*
 * An enemy that drifts back to its spawn point when idle and chases the player once the player
 * enters its trigger. It kills the player on contact. FixedUpdate also steps a blink curve that
 * swaps the material between the original and a secondary texture. It starts disabled and asleep
 * after Start, and Restore returns it to that state at its spawn pose.
 */
using UnityEngine;

public class WindAffectedEnemy : ACollisionVolume, IRestoreable
{
	#region Inspector Variables
	[SerializeField]
	private float maxAcceleration = 0.1f;

	[SerializeField]
	private float maxVelocity = 0.5f;

	[SerializeField][Tooltip("Should enemy follow player when near")]
	private bool playerFollowing = true;

	[SerializeField]
	private float maxFollowingVelocity = 5;

	[SerializeField]
	private float maxFollowingAcceleration = 0.2f;

	[SerializeField]
	private AudioClip sound;

	[SerializeField]
	private Renderer objectRenderer;

	[SerializeField]
	private float blinkCurveDuration = 2;

	/// <summary>
	/// Captured from the renderer's material in Start.
	/// </summary>
	private Texture mainTexture;

	[SerializeField]
	private Texture secondaryTexture;

	/// <summary>
	/// Its output is floored: 0 selects the main texture and any other whole value selects the
	/// secondary one.
	/// </summary>
	[SerializeField]
	private AnimationCurve blinkCurve;

	/// <summary>
	/// Last selected index; the material is touched only when this changes.
	/// </summary>
	private int texture;

	/// <summary>
	/// Normalised progress through one blink cycle, reset after it passes 1.
	/// </summary>
	private float timer;
	#endregion

	#region Member Variables
	private Vector3 basePosition;
	private Quaternion baseRotation;
	private Transform playerTarget;
	#endregion

	#region Init
	void OnBecameVisible() {
		GameObjectExtension.PlaySound(gameObject, sound, false, 1);
	}

	/// <summary>
	/// The target is the parent of the entering player collider, set only when following is on.
	/// </summary>
	void OnTriggerEnter(Collider _other) {
		if (playerFollowing && _other.gameObject.layer == LayersDefined.PLAYER) {
			playerTarget = _other.transform.parent;
			GameObjectExtension.PlaySound(gameObject, sound, false, 1);
		}

	}

	void OnTriggerExit(Collider _other) {
		if (playerFollowing && _other.gameObject.layer == LayersDefined.PLAYER) {
			playerTarget = null;
		}
	}
	#endregion

	#region Unity Methods
	void FixedUpdate() {
		// For example, a duration of 2 with a 0.02 s step adds 0.01 per step, which is 100 steps
		// per cycle. A curve value of 1.3 floors to 1 and selects the secondary texture.
		timer += Time.fixedDeltaTime / blinkCurveDuration;

		int selectedTexture = Mathf.FloorToInt(blinkCurve.Evaluate(timer));
		if (selectedTexture != texture) {
			texture = selectedTexture;
			objectRenderer.material.mainTexture = texture == 0 ? mainTexture : secondaryTexture;
		}
		if (timer > 1) {
			timer = 0;
		}
		Vector3 acc = Vector3.zero;
		if (playerTarget != null) {
			Vector3 dist = playerTarget.position - baseTransform.position;
			// Beyond 7 units the chase ends, the speed is halved, and the rest of this step is
			// skipped.
			if (dist.magnitude > 7) {
				playerTarget = null;
				baseRigidbody.velocity *= 0.5f;
				return;
			}
			acc = dist.normalized;
			baseRigidbody.AddForce(acc * maxFollowingAcceleration, ForceMode.Impulse);

			// Aims at a point just behind the player in -Z. The aim is blended in gradually (0.04
			// at a 0.02 s step), so the enemy turns smoothly.
			transform.LookAt(Vector3.Lerp(baseTransform.position + baseTransform.forward, playerTarget.position + Vector3.back, Time.fixedDeltaTime * 2));

			// Soft cap: 10 % is removed each step while over the chase speed.
			if (baseRigidbody.velocity.magnitude > maxFollowingVelocity) {
				baseRigidbody.velocity = baseRigidbody.velocity * 0.9f;
			}
		} else {

			acc = basePosition - baseTransform.position;

			// Within 1 unit of home no force is applied. VelocityChange ignores mass.
			if (acc.magnitude > 1){
				baseRigidbody.AddForce(acc.normalized * maxAcceleration, ForceMode.VelocityChange);
			}

			// For example, with maxVelocity 0.5, a speed of 1.5 drops to 1.35 and is then clamped
			// to 1.0, twice the limit.
			if (baseRigidbody.velocity.magnitude > maxVelocity) {
				baseRigidbody.velocity = baseRigidbody.velocity * 0.9f;
				if (baseRigidbody.velocity.magnitude > maxVelocity * 2) {
					baseRigidbody.velocity = baseRigidbody.velocity.normalized * maxVelocity * 2;
				}
			}
		}
	}
	#endregion

	#region Game Methods
	public override void Activate() {
		base.Activate();
		baseRigidbody.isKinematic = false;
		// A random start point in the blink cycle keeps multiple enemies from blinking in sync.
		timer = Random.value;
	}

	protected override void CollisionEntered(Collision _collision) {
		// Only a Player on the collided transform is killed, with the enemy's velocity as the
		// death direction and a 3 s delay.
		Player player = _collision.transform.GetComponent<Player>();
		if (player != null) {
			player.Die(baseRigidbody.velocity, 3);
		}
	}

	/// <summary>
	/// Records the spawn pose used by Restore and the homing force. The component stays disabled,
	/// so FixedUpdate does not run until it is enabled again. With no renderer it logs an error and
	/// skips caching mainTexture.
	/// </summary>
	protected override void Start() {
		base.Start();
		RestoreManager.Instance.AddComponent(this);
		basePosition = baseTransform.position;
		baseRotation = baseTransform.rotation;
		enabled = false;
		baseRigidbody.Sleep();

		if (objectRenderer == null) {
			Debug.LogError("WindAffected Enemy renderer not set");
			return;
		}

		mainTexture = objectRenderer.material.mainTexture;
	}

	/// <summary>
	/// Made kinematic and put to sleep so it stays in place while inactive.
	/// </summary>
	public override void Deactivate() {
		base.Deactivate();
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;
		baseRigidbody.Sleep();
		baseRigidbody.isKinematic = true;
	}

	/// <summary>
	/// Drops any target, returns to the spawn pose, and disables itself again, as after Start.
	/// </summary>
	public override void Restore() {
		base.Restore();
		playerTarget = null;
		baseRigidbody.isKinematic = false;
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;
		baseTransform.position = basePosition;
		baseTransform.rotation = baseRotation;
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;
		enabled = false;
	}
	#endregion

}
