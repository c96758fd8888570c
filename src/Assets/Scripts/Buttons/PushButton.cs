/*
 * Physics button whose rigidbody the player pushes down and which is driven back up to rest. Its
 * depth, down to offset below rest, is mapped each frame to a 0..1 value that is fed to the
 * interpolated objects. FixedUpdate applies a weak upward force while the player stands on it and
 * a strong velocity change otherwise, clamps it between bottom and rest, and plays push, release
 * and drop sounds. Activate and Deactivate toggle the component, and deactivating also restores
 * it.
 */
using UnityEngine;

/// <summary>
/// Push button.
/// </summary>
public class PushButton : Activator,IRestoreable {

    [SerializeField]
    private float minPushStrength;
    [SerializeField]
    private float maxRestoreForce;
    [SerializeField]
    private float offset = -5f;

	private Vector3 basePosition;
	private Vector3 finalPosition;

	private bool colliding;

	[SerializeField]
	private AInterpolatedObject[] objectsToInterpolate;
	private float interpolatedValue;
	private float distance;


	[SerializeField]
	private AudioClip pushSound;
	[SerializeField]
	private AudioClip releaseSound;
	[SerializeField]
	private AudioClip dropSound;
	
	private bool playingPush = false;
	private bool playingRelease = false;

	private float hitTime = 0;

	private float previousPosYPushButton = 0;
	private bool isPlayingSound = false;
	private float timeStartedPlayingSound = 0;
	private float maxTimeForPlayingSoundSamePos = 0.3f;

	protected override void Initialize(){
		basePosition = baseTransform.localPosition;
		finalPosition = basePosition + offset*Vector3.up;
		distance=Mathf.Abs(offset);
	}

    private void Start()
    {
        RestoreManager.Instance.AddComponent(this);
    }

	void Update(){
		// Depth below rest divided by the full travel: with offset -5 (distance 5), a button 2
		// units down gives 0.4, and the clamp keeps any overshoot within 0..1.
		interpolatedValue=Mathf.Clamp((basePosition.y-baseTransform.localPosition.y)/distance, 0, 1);
		foreach (AInterpolatedObject objectToInterpolate in objectsToInterpolate){
			objectToInterpolate.InterpolatedValue=interpolatedValue;
		}

	}
		
	void FixedUpdate () 
	{
		if (isPlayingSound){
			if (previousPosYPushButton == baseTransform.localPosition.y){
				if (timeStartedPlayingSound == 0){
					timeStartedPlayingSound = Time.time;
				}

				if (timeStartedPlayingSound + maxTimeForPlayingSoundSamePos < Time.time) {
					timeStartedPlayingSound = 0;
				    isPlayingSound = false;
				    gameObject.StopPlayingSounds();
				}
			}
		}
		previousPosYPushButton = baseTransform.localPosition.y;
		if (baseTransform.localPosition.y < basePosition.y) {
					if (colliding) {
							// ForceMode.Force depends on mass and is spread over the step, whereas
							// the VelocityChange branch adds maxRestoreForce straight to the speed
							// on every physics step, regardless of mass.
							baseRigidbody.AddForce (Vector3.up * minPushStrength, ForceMode.Force);
							playingRelease = false;
							// Push and release sounds start only once the button is half a unit
							// below rest, and each plays at most once until its flag is cleared.
							if (baseTransform.localPosition.y < basePosition.y - 0.5f && 
							    !playingPush) {
									playingPush = true;
									isPlayingSound = true;
									gameObject.PlaySound (pushSound,true);
							}
					} else {
							playingPush = false;
							baseRigidbody.AddForce (Vector3.up * maxRestoreForce, ForceMode.VelocityChange);
							if (baseTransform.localPosition.y < basePosition.y - 0.5f && 
							    !playingRelease) {
									playingRelease = true;
									isPlayingSound = true;
									gameObject.PlaySound (releaseSound,true);
							}
					}
					if (baseTransform.localPosition.y < finalPosition.y) {
							playingRelease = false;
							playingPush = false;
							baseRigidbody.velocity = Vector3.zero;
							baseTransform.localPosition = finalPosition;
							isPlayingSound = false;
							gameObject.StopPlayingSounds();
					}
			} else if (baseRigidbody.velocity.y > 0) {
					if (baseTransform.localPosition.y > basePosition.y) {						
							baseTransform.localPosition = basePosition;
					}
					playingRelease = false;
					playingPush = false;
					if (baseRigidbody.velocity.magnitude > 2 && hitTime < Time.time) {
							isPlayingSound = false;
							gameObject.StopPlayingSounds();
							gameObject.PlaySound (dropSound);			
					}
												
					baseRigidbody.velocity = Vector3.zero;
			}
	}

	void OnCollisionEnter(Collision _col){
		// Only player contacts whose first contact point is above the button's pivot count as
		// standing on it; any other collision, including side hits by the player, mutes the drop
		// sound for 0.5 s.
		if(_col.gameObject.layer == LayersDefined.PLAYER && _col.contacts[0].point.y > baseTransform.position.y)
        {
			colliding = true;
		}
        else
        {
            hitTime = Time.time + 0.5f;
        }
	}

	void OnCollisionExit(Collision _col){
		if(_col.gameObject.layer == LayersDefined.PLAYER)
        {
			colliding = false;
		}
	}

    public void Restore()
    {
        baseRigidbody.velocity = Vector3.zero;
        colliding = false;
        baseTransform.localPosition = basePosition;
		interpolatedValue = 0;
		foreach (AInterpolatedObject objectToInterpolate in objectsToInterpolate){
			objectToInterpolate.InterpolatedValue=interpolatedValue;
		}
    }

    public override void Activate()
    {
        base.Activate();
        enabled = true;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        enabled = false;
        gameObject.StopPlayingSounds();
        Restore();
    }

    public override void UnableToActivate()
    {
    }

    public override void Revert()
    {
    }
}
