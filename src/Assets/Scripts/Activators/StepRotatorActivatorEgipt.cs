/*
 * Works like StepRotatorActivator, easing one stepRotation step per activation over rotationTime
 * seconds, but rotates about the local Y axis. It also counts completed steps in the public value
 * field, cycling from 0 to 3. Activations during a running step are ignored, and accepted ones
 * play a random clip from the list.
 */
using UnityEngine;

/// <summary>
/// Step rotator activator egipt.
/// </summary>
public class StepRotatorActivatorEgipt : Activator {

    [SerializeField]
    private float stepRotation=90f;

    [SerializeField]
    private float rotationTime=1f;

    public int value=0;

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
        if (currentRotation < nextRotation && timer < 1) {
            timer += Time.deltaTime / rotationTime;
            baseTransform.localRotation = Quaternion.Euler(baseRotation.x, 
                                                           Mathf.Lerp(currentRotation, nextRotation, easer(timer)), baseRotation.z);
            if (timer >= 1)
            {
                // This holds only on the frame a step completes, because currentRotation is set
                // equal to nextRotation just below, so value advances once per step and wraps from
                // 3 back to 0; with 90-degree steps, that is one count per quarter turn.
                if(currentRotation!=nextRotation)
                {
                    value+=1;
                    if(value>=4)
                    {
                        value=0;
                    }
                }
                currentRotation = nextRotation;
            }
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
