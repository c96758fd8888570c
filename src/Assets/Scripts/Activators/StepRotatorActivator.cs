/*
 * Each activation queues one rotation step of stepRotation degrees about the local Z axis, and
 * Update eases it in over rotationTime seconds while keeping X and Y at their initial values.
 * Activations that arrive while a step is still running are ignored, and each accepted one plays a
 * random clip from the list when the list is not empty.
 */
using UnityEngine;

/// <summary>
/// Step rotator activator.
/// </summary>
public class StepRotatorActivator : Activator {

    [SerializeField]
    private float stepRotation = 90;

    [SerializeField]
    private float rotationTime = 1;

    private float currentRotation;
    private float nextRotation;

    private Vector3 baseRotation;

    [SerializeField]
    private EaseType easingType;
    private Easer easer;

    [SerializeField]
    private AudioClip[] randomSoundsList;

    protected override void Initialize(){
        base.Initialize();
        baseRotation = baseTransform.localRotation.eulerAngles;
        easer = Ease.FromType(easingType);
    }

    private float timer = 0;
    
    void Update(){
        // The step animates only while current is below next and the eased timer is under 1; e.g.
        // with rotationTime 1 at 60 fps, timer grows by about 0.0167 per frame, so a step takes
        // about 60 frames.
        if (currentRotation < nextRotation && timer < 1) {
            timer += Time.deltaTime / rotationTime;
            baseTransform.localRotation = Quaternion.Euler(baseRotation.x, baseRotation.y,
                                                           Mathf.Lerp(currentRotation, nextRotation, easer(timer)));
            if (timer >= 1)
                currentRotation = nextRotation;
        }
    }
    
    public override void UnableToActivate(){}
    
    public override void Revert(){}
    
    public override void Activate(){
        if (currentRotation != nextRotation)
            return;
        base.Activate();
        timer = 0;
        nextRotation = currentRotation + stepRotation;
        if (randomSoundsList.Length > 0){
            gameObject.PlaySound(randomSoundsList[Random.Range(0,randomSoundsList.Length)]);
        }
    }
}
