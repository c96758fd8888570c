/*
 * Spring-back wheel lever whose turned angle drives an interpolated object and puzzle effects.
 * While enabled, it keeps a running unwrapped angle clamped to 0..toAngle, applies a steady torque
 * that turns it back toward 0, and holds it at toAngle while something keeps colliding with it.
 * Each soundAngleStep of movement plays sounds and shows the electrics for two seconds; the first
 * such step also deactivates deactivateElements. The angle, as a fraction of the range, goes to
 * objectToInterpolate every physics step, and WiringCheck gates the whole lever through
 * WheelEnabled.
 */
using UnityEngine;

public class WheelLever : ACollisionVolume, IRestoreable {

    private Quaternion startRotation;
    private Vector3 startPosition;

    [SerializeField] private float rotationForce = 2.0f;
    
    [SerializeField] private float maxAngularVelocity = 0.5f;

    [SerializeField] private float toAngle = 360.0f;
    private float fromAngle = 0.0f;
    private float angle;
    private float lastAngle;

    private bool isColliding = false;
    private float interpolatedValue = 0;

    [SerializeField] private AInterpolatedObject objectToInterpolate;

    [SerializeField] private AudioClip wheelSound;
    [SerializeField] private float soundAngleStep = 5.0f;
    private float soundAngle;

    /// <summary>
    /// Time at which the electrics are hidden again; 0 means no hide has been scheduled.
    /// </summary>
    private float timeLimitElectrics = 0f;

    [SerializeField] private AudioSource electricSound;
    [SerializeField] private AudioSource wheelAudioSource;

    [SerializeField] private float minMovePitch = 0.8f;
    [SerializeField] private float maxMovePitch = 1.2f;

    [SerializeField] private Transform[] electrics;
    [SerializeField] private Activator[] deactivateElements;

    /// <summary>
    /// Set on the first sound step, so deactivateElements are deactivated only once.
    /// </summary>
    private bool isPuzzleSolved = false;

    private bool wheelEnabled = true;

    public bool WheelEnabled
    {
        get { return wheelEnabled; }
        set { wheelEnabled = value; }
    }
	
    protected override void Initialize()
    {
        base.Initialize();

        startRotation = baseTransform.rotation;
        startPosition = baseTransform.position;

        baseRigidbody.maxAngularVelocity = maxAngularVelocity;
    }

    protected override void Start()
    {
        base.Start();

        RestoreManager.Instance.AddComponent(this);
        
        enabled = false;
        baseRigidbody.Sleep();
    }

    void showElectricity()
    {
        // Moves each electrics transform to one fixed z and keeps its x and y; hideElectricity
        // moves it to a different fixed z.
        foreach (Transform electric in electrics)
        {
            electric.position = new Vector3(electric.position.x, electric.position.y, -1.87f);
        }
    }

    void hideElectricity()
    {
        foreach (Transform electric in electrics)
        {
            electric.position = new Vector3(electric.position.x, electric.position.y, 29f);
        }
    }

    void FixedUpdate()
    {
        // A disabled wheel is pinned to identity rotation and its start position every step, and
        // nothing else runs.
        if (!wheelEnabled)
        {
            baseTransform.rotation = Quaternion.identity;
            baseTransform.position = startPosition;
            return;
        }

        if ((timeLimitElectrics > 0) && (timeLimitElectrics <= Time.time))
        {
            hideElectricity();
        }

		float newRotation = baseTransform.rotation.eulerAngles.z;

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

		angle += diff;

        // Clamping keeps the total within range even if the body turns past either end.
        angle = Mathf.Clamp(angle, fromAngle, toAngle);

        // Torque along -z turns the angle back down. It is applied whenever the lever is above 0,
        // except when it sits at toAngle and is still touched, which holds it there.
        if (angle > fromAngle && (angle < toAngle || !isColliding))
        {
            baseRigidbody.AddTorque(new Vector3(0, 0, -1.0f) * rotationForce);
        }
        else if (angle == toAngle || angle == fromAngle)
        {
            // At an end, the spin is stopped and the transform is snapped to the end angle, and
            // lastAngle is matched to it. With toAngle 360, Euler(0,0,360) reads back as z 0, and
            // the next diff of 0 - 360 unwraps to 0.
            baseRigidbody.angularVelocity = Vector3.zero;
            lastAngle = angle;
            baseTransform.rotation = Quaternion.Euler(0, 0, angle);
        }

        if (Mathf.Abs(soundAngle - angle) > soundAngleStep)
        {
            soundAngle = angle;

            if (wheelSound != null)
            {
                gameObject.PlaySound(wheelSound);
                audio.pitch = Mathf.Lerp(minMovePitch, maxMovePitch, Mathf.Abs(baseRigidbody.angularVelocity.z)/maxAngularVelocity);
            }

            if ((wheelAudioSource != null) && (!wheelAudioSource.isPlaying))
            {
                wheelAudioSource.Play();
            }

            if ((electricSound != null) && (!electricSound.isPlaying))
            {
                electricSound.Play();
            }

            if (!isPuzzleSolved)
            {
                isPuzzleSolved = true;
                foreach (Activator activator in deactivateElements)
                {
                    activator.Deactivate();
                }
            }

            showElectricity();
            timeLimitElectrics = Time.time + 2f;
        }

        // With fromAngle 0 and toAngle 360, an angle of 90 gives 0.25.
        interpolatedValue = (angle - fromAngle)/(toAngle - fromAngle);
        if (objectToInterpolate != null)
        {
            objectToInterpolate.InterpolatedValue = interpolatedValue;
        }
    }

    protected override void CollisionEntered(Collision _collision)
    {
        isColliding = true;

        if (wheelSound != null)
        {
            gameObject.PlaySound(wheelSound);
            audio.pitch = Mathf.Lerp(minMovePitch, maxMovePitch, Mathf.Abs(baseRigidbody.angularVelocity.z)/maxAngularVelocity);
        }

        if ((wheelAudioSource != null) && (!wheelAudioSource.isPlaying))
        {
            wheelAudioSource.Play();
        }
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

        // Returns to the rotation captured in Initialize, zeroes the angle and the interpolated
        // object, and disables the component.
        baseTransform.rotation = startRotation;
        interpolatedValue = 0;

        if (objectToInterpolate != null)
        {
            objectToInterpolate.InterpolatedValue = interpolatedValue;
        }

        baseRigidbody.velocity = Vector3.zero;
        baseRigidbody.angularVelocity = Vector3.zero;

        angle = 0.0f;

        enabled = false;
    }
}
