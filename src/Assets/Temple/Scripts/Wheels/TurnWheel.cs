/*
 * Physics wheel that copies its rotation to a connected transform and clicks as it turns.
 * FixedUpdate unwraps the z Euler angle into a running total, and each time that total moves past
 * a step it plays the wheel sound, plus a clock sound on the connected transform, pitched by spin
 * speed. Start leaves the component disabled and the body asleep; Activate wakes the body,
 * Deactivate stops it, and Restore resets the rotation.
 */
using UnityEngine;

public class TurnWheel : ACollisionVolume, IRestoreable
{
    private bool isColliding = false;


    [SerializeField] private float maxAngularVelocity = 0.5f;

    [SerializeField] private Transform connectedRotator;

    [SerializeField] private float secondarySoundAngleStep = 5.0f;
    [SerializeField] private float soundAngleStep = 5.0f;

    [SerializeField] private AudioClip wheelSound;
    [SerializeField] private AudioClip clockSound;

    [SerializeField] private float minMovePitch = 0.8f;
    [SerializeField] private float maxMovePitch = 1.2f;


    private float secondarySoundAngle;
    private float soundAngle;
    private float angle;
    private float lastAngle;

    protected override void Initialize()
    {
        base.Initialize();

        // Caps the body's spin; the same value is the full-scale speed in the pitch calculation.
        baseRigidbody.maxAngularVelocity = maxAngularVelocity;
    }

    protected override void Start()
    {
        base.Start();

        RestoreManager.Instance.AddComponent(this);
        
        enabled = false;
        baseRigidbody.Sleep();
    }

    void FixedUpdate()
    {
        if (connectedRotator != null)
        {
            connectedRotator.transform.rotation = baseTransform.rotation;
        }
    

        float newRotation = baseTransform.rotation.eulerAngles.z;

        // eulerAngles.z wraps within 0 to 360, so a jump of more than 300 is read as a wrap: going
        // from 359 to 1 gives -358, which is corrected to +2.
        float diff = newRotation - lastAngle;
        lastAngle = newRotation;

        if (diff > 300.0f)
        {
            diff -= 360.0f;
        }
        else if (diff < -300.0f)
        {
            diff += 360.0f;
        }

        // The total is cumulative and can go past 360 or below zero.
        angle += diff;

        if (Mathf.Abs(secondarySoundAngle - angle) > secondarySoundAngleStep)
        {
            secondarySoundAngle = angle;

            if (connectedRotator != null)
            {
                connectedRotator.gameObject.PlaySound(clockSound);
                // Mathf.Lerp clamps its factor to 0..1, so with the default values an angular
                // speed of 0.25 against a cap of 0.5 gives pitch 1.0, and any speed at the cap
                // gives 1.2.
                connectedRotator.gameObject.audio.pitch = Mathf.Lerp(minMovePitch, maxMovePitch, Mathf.Abs(baseRigidbody.angularVelocity.z)/maxAngularVelocity);
            }
        }

        if (Mathf.Abs(soundAngle - angle) > soundAngleStep)
        {
            soundAngle = angle;

            if (wheelSound != null)
            {
                gameObject.PlaySound(wheelSound);
                audio.pitch = Mathf.Lerp(minMovePitch, maxMovePitch, Mathf.Abs(baseRigidbody.angularVelocity.z)/maxAngularVelocity);
            }
        }
    }

    protected override void CollisionEntered(Collision _collision)
    {
        isColliding = true;
    }

    protected override void CollisionExited(Collision _collision)
    {
        isColliding = false;
    }

    public override void Activate()
    {
        base.Activate();
        baseRigidbody.WakeUp();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        baseRigidbody.velocity = Vector3.zero;
        baseRigidbody.angularVelocity = Vector3.zero;
        baseRigidbody.Sleep();
    }

    public override void Restore()
    {
        base.Restore();
        
        baseTransform.rotation = Quaternion.identity;
        baseRigidbody.velocity = Vector3.zero;
        baseRigidbody.angularVelocity = Vector3.zero;

        if (connectedRotator != null)
        {
            connectedRotator.localRotation = Quaternion.identity;
        }

        enabled = false;
    }
}
