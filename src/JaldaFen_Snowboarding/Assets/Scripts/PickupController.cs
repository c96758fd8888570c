using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows the player body every physics step and runs the pick-up sequence. A target is pointed
/// at, then picked once upright, then dropped when tilted too far or on Release. The flags change
/// together, so edit every transition that sets them.
/// </summary>
public class PickupController : ATriggerVolume
{
	#region Inspector Variables
	public Player player;

	[HideInInspector]
	public bool havePickable;
	#endregion

	#region Member Variables
	private float pickableMass = 0.5f;
	private bool nearPickable;
	private bool pointToPickable;

	private Transform pickableTransform;

	private float lastImpulseTime;
	private float impulseFrequency = .25f;

	private bool dropPickable;
	private Transform dropTransform;

	private bool forceUp;
	private float nearTimer = 0;

	private List<Transform> nearTransforms = new List<Transform>();

	private bool releaseAfterPickup;
	private float dropTimer;

	[SerializeField]
	private AudioClip pickUpSound;
	private bool soundPlayed;
	#endregion

	#region Getters and Setters
	public bool HavePickable { get { return havePickable;} }

	#endregion

	#region Events
	public event Action<Transform> OnPickablePicked;
	public event Action<Transform> OnPickableReleased;
	#endregion
	/// <summary>
	/// Assigned in Start, so the last controller to start is the one exposed.
	/// </summary>
	public static PickupController instance = null;

	#region Init
	/// <summary>
	/// Registers with the player so Player.Restore can clear this controller too.
	/// </summary>
	protected override void Initialize() {
		base.Initialize();
		player.pickupController = this;
	}
	#endregion

	#region Unity Methods
	protected override void Start() {
		instance = this;
		base.Start();
		enabled = true;
	}
	#endregion

	public bool IsPickableAffected() {
		return (havePickable || nearPickable || dropPickable);
	}

	#region Game Methods
	void FixedUpdate() {
		// Snaps to the player first; every distance check below is measured from this position.
		transform.position = player.BaseTransform.position;

		if (nearPickable && !dropPickable && dropTransform == null && !forceUp) {
			if (pointToPickable) {

				//Extract the bone transform up so we can point it to the pickable
				Quaternion rotation = Quaternion.LookRotation(pickableTransform.position - transform.position);
				// Adding 90 on X turns the look rotation so the body's up axis, not its forward
				// axis, points at the pickable.
				rotation.eulerAngles = new Vector3(rotation.eulerAngles.x + 90, rotation.eulerAngles.y, rotation.eulerAngles.z);

				//Set the bone rotation
				player.BaseTransform.rotation = Quaternion.Lerp(player.BaseTransform.rotation, rotation, Time.deltaTime * 2);

				//If the distance between the fist and the pickable is less that 0.5 pickup the object
				if ((pickableTransform.position - transform.position).magnitude < 0.5f) {
					// Within 0.5 the pickable is snapped onto the player and stopped. Pointing
					// ends, and the upright check below takes over next step.
					pointToPickable = false;
					pickableTransform.transform.position = player.BaseTransform.position;
					if (!pickableTransform.rigidbody.isKinematic) {
						pickableTransform.rigidbody.velocity = Vector3.zero;
					}
				} else if ((pickableTransform.position - transform.position).magnitude < 1 && dropTimer < Time.time) { //If the distance is between 0.5 and 1 so we attract the pickable with a force field so we dont pick any other object that is being instantiated near
					// This pull stays off until dropTimer passes, 2 s after a release, so a
					// just-dropped pickable is not pulled straight back.
					pickableTransform.rigidbody.AddForce(transform.position - pickableTransform.position, ForceMode.Impulse);
				}

				//Used in case we have more than one near pickable. We will look for the closer one every 1/2 second
				if (nearTimer < Time.time) {
					// At most every 0.5 s, switch the target to any tracked transform that is
					// closer.
					nearTimer = Time.time + 0.5f;
					for (int i = 0; i < nearTransforms.Count; i++) {
						if (nearTransforms[i] != pickableTransform) {
							if ((transform.position - nearTransforms[i].position).magnitude < (transform.position - pickableTransform.position).magnitude ) {
								pickableTransform = nearTransforms[i];
							}
						}
					}
				}

				//If didnt reach the pickable yet.
			} else if (!havePickable) {
				//If we are near the pickable but the player is kind of upside down rotate it to up and then pick the pickup
				if ((pickableTransform.position - transform.position).magnitude < 0.5f) {
					// upDot is the cosine of the body's tilt: 0.99 is about 8 degrees and 0.7
					// about 46. The sound plays once, inside 46 degrees.
					float upDot = Vector3.Dot(Vector3.up, player.BaseTransform.up);
					if (upDot < 0.99f) {
						player.BaseTransform.rotation = Quaternion.Lerp(player.BaseTransform.rotation, Quaternion.identity, Time.deltaTime * 4);
						//play sound
						if (upDot > 0.7f && soundPlayed == false && player.Restoring == false) {
							soundPlayed = true;
							GameObjectExtension.PlaySound(gameObject, pickUpSound, false, 1 );
						}
					} else {
						//Store the pickable mass and set the new one
						pickableMass = pickableTransform.rigidbody.mass;
						pickableTransform.rigidbody.mass = 0.01f;
						player.BaseRigidbody.mass += pickableMass;
						player.BaseRigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
						havePickable = true;
						releaseAfterPickup = false;
						soundPlayed = false;

						NotifyPickablePicked();
					}
				}
				//If the player already picked the pickable controln the rotation
			} else {
				//Get the rotation up dot
				float dot = Vector3.Dot(Vector3.up, player.BaseTransform.up);

				//If it is upside down release and launch the object in his normal direction and normal mass
				if (dot < -0.1f || (dot < 0.3f && (pickableTransform.position - transform.position).magnitude > .8f)) {
					pickableTransform.rigidbody.mass = pickableMass;
					dropTransform = pickableTransform;
					player.BaseRigidbody.mass = 1;
					havePickable = false;
					NotifyPickableReleased();
					dropPickable = true;
					soundPlayed = false;
					pointToPickable = true;
					dropTimer = Time.time + 2;
					//Else controll the rotation
				} else {
					//Generate a vector3 with the rotation axis globes
					Vector3 rot = player.BaseTransform.rotation.eulerAngles;
					// eulerAngles come back in 0..360, so 350 becomes -10 and the torque below
					// pushes back the right way.
					if (rot.x > 270) {
						rot.x -= 360;
					}
					if (rot.y > 270) {
						rot.y -= 360;
					}
					if (rot.z > 270) {
						rot.z -= 360;
					}

					//Apply a upside counter force to the player. We want to try to mantain it up
					if (lastImpulseTime + impulseFrequency < Time.time && dot >= 0.3f) {
						lastImpulseTime = Time.time;
						Vector3 torqueBalance = Vector3.zero;
						torqueBalance.x = -0.01f * rot.x;
						torqueBalance.z = -0.01f * rot.z;
						player.BaseRigidbody.angularVelocity *= 0.5f;
						player.BaseRigidbody.AddTorque(torqueBalance, ForceMode.Impulse);
					}
				}

				//Release the pickable if the ReleaseAfterPickup has been called
				if (releaseAfterPickup) {
					releaseAfterPickup = false;
					soundPlayed = false;
					Release();
				}
			}
		}

		//If we release the pickable do the following
		if (dropPickable) {
			//If the player is not upside down already
			if (Vector3.Dot(Vector3.up, player.BaseTransform.up) > -0.99f) {
				//Rotate it up side down
				player.BaseTransform.rotation = Quaternion.Lerp(player.BaseTransform.rotation, Quaternion.Euler(0,0,180), Time.deltaTime * 3);
			}
			//If the transform is not null
			if (dropTransform != null) {
				//If the distance between the fist and the transform is more that 0.8 restore the drop pickable
				if ((dropTransform.position - transform.position).magnitude > .8f) {
					// The drop ends once the pickable is more than 0.8 away. Another target is
					// pointed at only if one is still in range.
					dropTransform = null;
					dropPickable = false;
					player.BaseRigidbody.constraints =  RigidbodyConstraints.FreezePositionZ;

					if (pickableTransform != null) {
						pickableTransform.rigidbody.velocity = Vector3.down;
					}
					//If Im close of other near transform point to it
					if (nearPickable) {
						pointToPickable = true;
						player.BaseRigidbody.constraints = RigidbodyConstraints.FreezeRotation|RigidbodyConstraints.FreezePositionZ;
					}
				}
			}

			//If we still have the pickable but are no longer near it
			if (havePickable && !nearPickable) {
				// Restore the dropped pickable an stop releasing it
				if (pickableTransform != null) {
					pickableTransform.rigidbody.mass = pickableMass;
				}
				player.BaseRigidbody.mass = 1;
				havePickable = false;
				dropPickable = false;
				dropTransform = null;
			}
		}

		//Check if the pickable transform is null to restore the drop pickable
		if (pickableTransform == null) {
			// A destroyed or exited target compares equal to null here, which clears holding.
			havePickable = false;
		} else if ((pickableTransform.position - baseTransform.position).magnitude > 5) {
				// A target more than 5 units away is forgotten.
				Restore();
		}
		//If we need to controll any up rotation controll the add and remove this rotation for the players up rotation
		if (forceUp) {
			// Rotates back to upright until within about 8 degrees, then lifts the rotation
			// freeze.
			if (Vector3.Dot(Vector3.up, player.BaseTransform.up) < 0.99f) {
				player.BaseTransform.rotation = Quaternion.Lerp(player.BaseTransform.rotation, Quaternion.identity, Time.deltaTime * 3);
			} else {
				forceUp = false;
				player.BaseRigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
			}
		}
	}

	/// <summary>
	/// Every entering collider is tracked. It replaces the current target unless that target is
	/// within 2 units.
	/// </summary>
	protected override void TriggerEntered(Collider _collider) {

		if (!nearTransforms.Contains(_collider.transform)) {
			nearTransforms.Add(_collider.transform);
		}

		//If we are near a pickable but we have already a pickable pick the current near pickable
		if (nearPickable && pickableTransform != null) {
			if ((transform.position - pickableTransform.position).magnitude < 2) {
				return;
			}
		}

		//Set the pickable transform
		nearPickable = true;
		pointToPickable = true;
		havePickable = false;
		dropPickable = false;
		dropTransform = null;
		pickableTransform = _collider.transform;
		// Physics rotation is frozen because FixedUpdate turns the body through its transform
		// while approaching.
		player.BaseRigidbody.constraints =  RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
	}

	protected override void TriggerExited(Collider _collider) {

		if (nearTransforms.Contains(_collider.transform)) {
			nearTransforms.Remove(_collider.transform);
		}

		// Only the current target leaving resets the state; other colliders just leave the list.
		if (pickableTransform != _collider.transform) {
			return;
		}

		nearPickable = false;
		pointToPickable = false;
		if (pickableTransform != null) {
			pickableTransform.rigidbody.mass = pickableMass;
		}
		pickableTransform = null;
		dropPickable = false;
		player.BaseRigidbody.constraints =  RigidbodyConstraints.FreezePositionZ;
	}

	/// <summary>
	/// Clears tracking only; masses and constraints are left as they are.
	/// </summary>
	public void Restore() {
		nearPickable = false;
		havePickable = false;
		pickableTransform = null;
	}

	#endregion Game Methods

	#region Public Methods
	/// <summary>
	/// Ignored during any pickable interaction; the uprighting itself runs in FixedUpdate.
	/// </summary>
	public void Up() {
		if (havePickable || nearPickable || dropPickable) {
			return;
		}
		forceUp = true;
		player.BaseRigidbody.angularVelocity = Vector3.zero;
	}

	public void StopRelease() {
		releaseAfterPickup = false;
	}

	/// <summary>
	/// The flag is set before the holding check, so a release asked for before pickup completes
	/// runs as soon as the pickup happens.
	/// </summary>
	public void Release() {
		releaseAfterPickup = true;
		if (!havePickable) {
			return;
		}

		//Stores the halfMass and launch it in the Y axis and let that the mass random the pickable to the floor.

		if (pickableTransform != null) {
			pickableTransform.rigidbody.mass = pickableMass;
		}
		player.BaseRigidbody.mass = 1;
		havePickable = false;

		//Release the pickable
		dropTransform = pickableTransform;
		NotifyPickableReleased();
		player.BaseRigidbody.constraints = RigidbodyConstraints.FreezeRotation|  RigidbodyConstraints.FreezePositionZ;
		dropPickable = true;
		// Blocks the attraction impulse for 2 s.
		dropTimer = Time.time + 2;
	}

	//Get the pickable transform for the close collison check
	public Transform getPickableTransform() {
		return pickableTransform;
	}

	#endregion Public Methods

	#region Notify Methods
	private void NotifyPickablePicked() {
		if (OnPickablePicked != null) {
			OnPickablePicked(pickableTransform);
		}
	}

	/// <summary>
	/// Reports pickableTransform, so call it before that field is cleared.
	/// </summary>
	private void NotifyPickableReleased() {
		if (OnPickableReleased != null) {
			OnPickableReleased(pickableTransform);
		}
	}
	#endregion Notify Methods
}
