/*
 * Fires when a rigidbody enters its trigger fast enough: at least minRequiredMagnitude while not
 * fully pressed, or, with alwaysAccept, at any speed while the state is below 0.3. Slower entries
 * forward UnableToActivate to the activators. With restoreToPreviousState set, a collider that
 * leaves marks the button to spring back once that collider is over 3 units away (1.5 with
 * restoreFast). In interpolation mode, entry speed sets a peak that the state rises to and decays
 * from, and that state drives the interpolated object.
 */
using UnityEngine;

/// <summary>
/// Force button.
/// </summary>
public class ForceButton : AButton {
	
	[SerializeField]
	private float minRequiredMagnitude=1;

	[SerializeField]
	private float interpolatedRiseSpeed=15;

	[SerializeField]
	private float interpolatedFallSpeed=2;

	[Tooltip("Interpolated object must be set to use it")]
	[SerializeField]
	private bool useInterpolationForForce=false;

	[SerializeField]
	private AInterpolatedObject interpolatedObject;

	private float forceStrength=0;
	private float currentStrength=0;
	private bool rising=true;

	[SerializeField]
	private bool restoreToPreviousState=false;
	private bool needsRestoring=false;
	private Transform playerCollider;

	public bool isNewton=false;
	public NewtonPendulumSet newtonSet;

    private float timeToRevert = 0;

    [SerializeField]
    private bool alwaysAccept = false;

    [SerializeField]
    private bool restoreFast = false;

	// when collider enters trigger (probably rigidbody)
	protected override void TriggerEntered(Collider _collider){
        if (!enabled)
            return;

		Rigidbody colliderRigidbody = _collider.GetRigidbody();
		if (colliderRigidbody == null)
			return;
		
		float objectMagnitude = colliderRigidbody.velocity.magnitude;
		if (useInterpolationForForce && interpolatedObject!=null){
			rising=true;
			// Entry speed is capped at minRequiredMagnitude, so the peak ratio is about 1 at most;
			// e.g. a minimum of 2 and a speed of 1 gives a peak of 0.5.
			forceStrength=Mathf.Clamp(objectMagnitude, 0, minRequiredMagnitude);
		} else if (((objectMagnitude >= minRequiredMagnitude) && switchTimeState < 1) || (switchTimeState < .3f && alwaysAccept)) {
			targetTimer = 1;
			switchTimeState = 1;
			ButtonActivated();	
			if (isNewton && !newtonSet.isValid)
				restoreToPreviousState = true;
		}
		else{
			UnableToActivate();
		}
	}

	// when collider exits trigger
	protected override void TriggerExited(Collider _collider){
        if (!enabled)
            return;
        if (restoreToPreviousState) {
            needsRestoring = true;
            playerCollider = _collider.transform;
        }
	}

    public void restoreNow()
    {
        targetTimer = 0;
        playerCollider = null;
    }

	// Update is called once per frame
	protected override void Update () 
	{
        base.Update();

        if (timeToRevert > 0 && timeToRevert < Time.time)
        {
            timeToRevert = 0;
            restoreToPreviousState = true;
        }
		if (needsRestoring){
            float restoreDistance = 3f;
            if (restoreFast)
            {
                restoreDistance = 1.5f;
            }
			if (needsRestoring && playerCollider != null){
				if ((playerCollider.position - baseTransform.position).magnitude>restoreDistance) {
                    Debug.Log("NEEDS RESTORING NOW!!!");
					needsRestoring=false;
					targetTimer = 0;
					playerCollider=null;
				}
			}
		}

		if (!useInterpolationForForce || interpolatedObject == null)
			return;

		if (rising){
			if (currentStrength<forceStrength)
				currentStrength+=Time.deltaTime*interpolatedRiseSpeed;
			else
				rising=false;

		}else{
			if (currentStrength>0)
				currentStrength-=Time.deltaTime*interpolatedFallSpeed;
		}
		// Strength is rescaled to the state; with rise speed 15 and peak 1 at 60 fps, the peak is
		// reached in about 4 frames, while fall speed 2 drains it in about half a second.
		switchTimeState = currentStrength/minRequiredMagnitude;
		interpolatedObject.InterpolatedValue=switchTimeState;
            
	}
}
