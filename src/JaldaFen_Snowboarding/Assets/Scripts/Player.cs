/*
 * Drives the player's rigidbody body, which is flattened onto Z = 0. FixedUpdate applies gravity,
 * a soft speed cap and a short snap-back window after checkpoint restores. Die hides and disables
 * the body, launches a death box, freezes movement, and then either reports to GameManager or
 * schedules its own checkpoint restore. Restore puts the body back at basePosition, sets the start
 * point or the last checkpoint, and re-enables everything, including the linked PickupController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : ABaseObject, IRestoreable
{
	#region Inspector Variables
	[SerializeField]
	private ACamera gameCamera;

	[HideInInspector]
	public PickupController pickupController;

	[SerializeField]
	private AudioClip deathSound;

	[SerializeField]
	private AudioClip[] collisionSounds;

	private RaycastHit inputHitInfo;

	[SerializeField]
	private ControlsProperties properties;

	[SerializeField]
	private GameObject model;
	#endregion

	#region Member Variables
	private Vector3 startPosition;
	private Vector3 basePosition;
	private bool useGravity;
	private DeathBoxController deathBoxControl;
	/// <summary>
	/// Set true on death and cleared by Restore or the restore coroutine; exposed through
	/// Restoring.
	/// </summary>
	private bool restoring;
	/// <summary>
	/// Realtime of the last coroutine restore; FixedUpdate guards the position for 0.5 s after it.
	/// </summary>
	private float checkpointRestoreTime;
	/// <summary>
	/// Set by StopMovement; it blocks further deaths and freezes the body in FixedUpdate until
	/// FreeMovement or Restore clears it.
	/// </summary>
	private bool hasStopped;
	private float lastCollisionSound;

	private MeshRenderer[] renderers;
	private Collider[] colliders;
	private bool constrainMovement;
	private float maxConstrainedMovement;
	/// <summary>
	/// Each trigger object is accepted once per life; Die clears the list.
	/// </summary>
	private List<GameObject> alarmTriggers = new List<GameObject>();

	#region Sound Variables
	[SerializeField]
	[Range(0,1)]
	private float collisionVolumeMultiplier = 0.4f;
	#endregion

	#endregion

	#region Getters and Setters
	public bool Restoring {get {return restoring;} }
	public GameObject Model { get { return model; } }
	public FollowCamera MainCamera { get { return gameCamera as FollowCamera; } }
	#endregion

	#region Public Methods
	/// <summary>
	/// The camera receives the same checkpoint so it can restore alongside the player.
	/// </summary>
	public void SetCheckpointPosition(Vector3 _position) {
		basePosition = _position;
		gameCamera.SetCheckpointPosition(_position);
	}

	/// <summary>
	/// Only changes the target; the player moves there on the next Restore.
	/// </summary>
	public void RestoreToBegining() {
		basePosition = startPosition;
	}

	/// <summary>
	/// First call for an object returns true and records it; later calls return false.
	/// </summary>
	public bool canEnterAlarmTrigger(GameObject go) {
		if (alarmTriggers.Contains(go)) {
			return false;
		}
		alarmTriggers.Add(go);
		return true;
	}

	/// <summary>
	/// Ignored while stopped, so a second hit before Restore or FreeMovement does nothing.
	/// </summary>
	public void Die(Vector3 _normal, float afterTime = 3) {
		if (hasStopped) {
			return;
		}

		alarmTriggers = new List<GameObject>();

		gameCamera.enabled = false;
		DisableRenderers();
		DisableColliders();
		deathBoxControl.transform.position = baseTransform.position;
		deathBoxControl.transform.rotation = baseTransform.rotation;
		// The impulse uses the velocity before StopMovement zeroes it. For example, normal (0,1,0)
		// and velocity (2,0,0) give (20,10,0).
		deathBoxControl.Activate(10 * (_normal + baseRigidbody.velocity), afterTime);
		StopMovement();
		// With a GameManager present this branch only marks restoring and does not start the
		// coroutine. Without one, the coroutine runs only if no restore is already pending.
		if (GameManager.Instance != null) {
			NGUITools.PlaySound(deathSound, GameManager.Instance.Volume);
			HUDController.Instance.ShowDeadScreen();
			GameManager.Instance.ScoreManager.AddDeath();
			restoring = true;
		} else if (!restoring) {
			NGUITools.PlaySound(deathSound);
			restoring = true;
			StartCoroutine(RestoreToCheckpoint(afterTime));
		}
	}

	/// <summary>
	/// Scales AddVelocity by the given factor, and makes FixedUpdate skip normal physics.
	/// </summary>
	public void ConstrainMovement(float _maxConstrainedVelocity) {
		maxConstrainedMovement = _maxConstrainedVelocity;
		constrainMovement = true;
	}

	public void FreeMovement() {
		constrainMovement = false;
		hasStopped = false;
		useGravity = false;
	}

	/// <summary>
	/// Also sets useGravity, so constrained mode still applies gravity while stopped.
	/// </summary>
	public void StopMovement() {
		hasStopped = true;
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;
		useGravity = true;
	}
	#endregion

	#region Coroutines
	/// <summary>
	/// Waits, stamps the restore time for the snap-back window, asks RestoreManager to restore its
	/// objects, then clears restoring.
	/// </summary>
	private IEnumerator RestoreToCheckpoint(float afterTime) {
		yield return new WaitForSeconds(afterTime);
		checkpointRestoreTime = Time.realtimeSinceStartup;
		RestoreManager.Instance.RestoreObjects();
		restoring = false;
	}
	#endregion
	#region Init
	/// <summary>
	/// Flattens the spawn position onto Z = 0 and uses it as both the start point and the first
	/// checkpoint.
	/// </summary>
	protected override void Initialize() {
		base.Initialize();
		basePosition = transform.position;
		basePosition.z = 0;
		transform.position = basePosition;
		startPosition = basePosition;
	}
	#endregion
	#region Unity Methods
	/// <summary>
	/// The renderers and colliders cached here are the ones Die disables and Restore re-enables.
	/// </summary>
	void Start() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		RestoreManager.Instance.AddComponent(this);
		deathBoxControl = (Instantiate(Resources.Load("Prefabs/DeathBox")) as GameObject).GetComponent<DeathBoxController>();
		renderers = baseGameObject.GetComponentsInChildren<MeshRenderer>();
		colliders = baseGameObject.GetComponentsInChildren<Collider>();
	}
	#endregion

	#region Control Stuff
	//---------------------Control Stuff--------------
	private void RestartHandler() {
		// Time scale is reset before restoring so the world is not left paused or slowed.
		Time.timeScale = 1;
		RestoreManager.Instance.RestoreObjects();
	}

	/// <summary>
	/// For example, when constrained with factor 0.3, adding (1,0,0) adds only (0.3,0,0).
	/// </summary>
	public void AddVelocity(Vector3 _velocity) {
		if (constrainMovement) {
			baseRigidbody.velocity  += (_velocity * maxConstrainedMovement);
		} else {
			baseRigidbody.velocity  += (_velocity);
		}
	}

	void FixedUpdate() {

		// Constrained mode skips everything below. Gravity applies only when useGravity is set,
		// and X and Z velocity are cleared while Y is kept.
		if (constrainMovement) {

			if (useGravity) {
				baseRigidbody.AddForce(properties.BaseGravity, ForceMode.Force);
				baseRigidbody.velocity = new Vector3(0, baseRigidbody.velocity.y, 0);
			}
			return;
		}


		if (hasStopped) {
			baseRigidbody.velocity = Vector3.zero;
			baseRigidbody.angularVelocity = Vector3.zero;
			return;
		}

		baseTransform.position = new Vector3(baseTransform.position.x, baseTransform.position.y, 0);

		baseRigidbody.AddForce(properties.BaseGravity, ForceMode.Force);

		// Soft cap: each step over MaxVelocity removes 5 % of the speed rather than clamping it.
		if (baseRigidbody.velocity.magnitude > properties.MaxVelocity) {
			baseRigidbody.velocity  *= 0.95f;
		}

		// For 0.5 s after a restore, if physics pushes the body more than 5 units from
		// basePosition, it is put straight back.
		if (((Time.realtimeSinceStartup - checkpointRestoreTime) < 0.5 )){
			if ((baseTransform.position - basePosition).magnitude > 5) {
				baseTransform.position = basePosition;
			}
		}

	}

	
	void OnCollisionEnter(Collision _collision) {
		// Collision sounds play at most once every 0.5 s of real time, and only for the COLLISION
		// layer.
		if (lastCollisionSound < Time.realtimeSinceStartup){
			if(_collision.gameObject.layer == LayersDefined.COLLISION){
					GameObjectExtension.PlaySound(gameObject
						,collisionSounds[Random.Range(0, collisionSounds.Length)]
						, false
						, collisionVolumeMultiplier);
				lastCollisionSound = Time.realtimeSinceStartup + 0.5f;
			}
		}
	}


	private void EnableRenderers() {
		foreach (MeshRenderer rend in renderers) {
			rend.enabled = true;
		}
	}

	private void DisableRenderers() {
		foreach (MeshRenderer rend in renderers) {
			rend.enabled = false;
		}
	}

	private void EnableColliders() {
		foreach (Collider el in colliders) {
			el.enabled = true;
		}
	}

	private void DisableColliders() {
		foreach (Collider el in colliders) {
			el.enabled = false;
		}
	}

	/// <summary>
	/// After the reset only Z position stays frozen, so rotation is free again. The pickup
	/// controller is reset and a queued release is cancelled.
	/// </summary>
	public void Restore() {
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;
		restoring = false;
		hasStopped = false;
		constrainMovement = false;
		basePosition.z = 0;
		transform.position = basePosition;
		transform.rotation = Quaternion.identity;
		EnableRenderers();
		EnableColliders();
		baseRigidbody.velocity = Vector3.zero;
		baseRigidbody.angularVelocity = Vector3.zero;
		baseRigidbody.constraints =  RigidbodyConstraints.FreezePositionZ;
		if (pickupController != null) {
			pickupController.Restore();
			pickupController.StopRelease();
		}
		gameCamera.enabled = true;
	}
	#endregion

}
