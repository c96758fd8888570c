/*
 * Swings a pendulum's base transform between two mirrored z rotations, driven by the sine of a
 * phase timer. It fires a set of activators once when the swing passes a configured angle. A swing
 * starts through Activate, which makes the collider a trigger and sets the phase from the rest
 * angle, or through SetPropertiesAndActivate from the linked ManipulativePendulum, which picks
 * amplitude and direction. Update stops the swing at a phase limit, and Deactivate puts the
 * rotation back and notifies the linked pendulum and its set. Restore returns everything to the
 * rest pose.
 */
using UnityEngine;

[System.Serializable]
public class ExtendedPendulum : Activator, IRestoreable 
{
	#region variables
	// Reference variables
	[SerializeField]
	private Activator[] activators;
	/// <summary>
	/// Set once the activation angle is reached and kept until Restore, so the activators fire once
	/// per reset.
	/// </summary>
	private bool activatorsActive;

	[SerializeField]
	private Collider pendulumCollider;
	private Transform sphereTransform;
	
	[SerializeField]
	[Tooltip("Angle to activate activators")]
	private float actiavationAngle = 50;

	[SerializeField]
	private float swingTime = 1.5f;
	/// <summary>
	/// Swing amplitude in degrees; leftRotation and rightRotation are -angle and +angle about z.
	/// </summary>
	private float angle;

	/// <summary>
	/// Swing phase in radians; 1.57, 3.14 and 6.28 approximate half pi, pi and two pi.
	/// </summary>
	private float timer;

	private Vector3 basePosition;
	private Vector3 basePositionSphere;
	private Quaternion baseRotation;

	private Quaternion leftRotation;
	private Quaternion rightRotation;
	// Other variables
	public ManipulativePendulum mpComp;
	#endregion
	
	#region methods
	// Local methods
	public float Timer
	{
		get{return timer;}
	}

	void Start()
	{
		baseRotation = baseTransform.rotation;
		basePosition = baseTransform.position;

		sphereTransform = pendulumCollider.gameObject.transform;
		basePositionSphere = sphereTransform.localPosition;

		RestoreManager.Instance.AddComponent(this);

		// eulerAngles.z lies in 0 to 360, so the amplitude read here is zero or positive.
		angle = baseTransform.rotation.eulerAngles.z;

		if(angle > 0)
		{
			leftRotation = Quaternion.Euler(0, 0, -angle);
			rightRotation = Quaternion.Euler(0, 0, angle);
		}
		else
		{
			leftRotation = Quaternion.Euler(0, 0, angle);
			rightRotation = Quaternion.Euler(0, 0, -angle);
		}
		
		pendulumCollider.isTrigger = false;
		enabled = false;
		activatorsActive = false;
	}

	/// <summary>
	/// True for a swing toward leftRotation first, which runs until phase 6.28; false for one
	/// toward rightRotation, which ends at 3.14.
	/// </summary>
	private bool leftright;

	public void SetPropertiesAndActivate(float _maxAngle, float _dir)
	{
		// Ignored while already swinging.
		if(!enabled)
		{
			// Phases 0 and 3.14 both put the sine at 0, the middle of the swing. From 0 the sine
			// rises toward rightRotation, and from 3.14 it falls toward leftRotation; either way
			// the swing lasts half a period, out and back to the middle.
			timer = _dir > 0 ? 0 : 3.14f;

			if(_dir > 0)
			{
				leftright = false;
			}
			else
			{
				leftright = true;
			}

			angle = _maxAngle;

			if(_maxAngle > 0)
			{
				leftRotation = Quaternion.Euler(0, 0, -_maxAngle);
				rightRotation = Quaternion.Euler(0, 0, _maxAngle);
			}
			else
			{
				leftRotation = Quaternion.Euler(0, 0, _maxAngle);
				rightRotation = Quaternion.Euler(0, 0, -_maxAngle);
			}

			enabled = true;
		}
	}

	public void StopInMiddle()
	{
		Deactivate();
		timer = 3.14f;
		// The midpoint of the two extremes matches the blend at phase 3.14.
		baseTransform.rotation = Quaternion.Lerp(leftRotation, rightRotation, 0.5f);
		baseTransform.position = basePosition;
	}
	#endregion
	
	#region extern methods
	// Activation methods
	public override void Activate ()
	{
		if(enabled)
			return;
		
		base.Activate ();
		
		enabled = true;
		pendulumCollider.isTrigger = true;
		// Activate leaves leftright untouched, so the stop phase is whatever the last
		// SetPropertiesAndActivate set, false before any such call.
		SetTimer();
	}

	public override void Deactivate ()
	{
		// Tells the linked pendulum it is free again; the timestamp holds back its adjust sound
		// for 0.5 s.
		if(mpComp != null)
		{
			mpComp.activated = false;
			mpComp.timeDeactivation = Time.time;
		}
		base.Deactivate ();
		
		enabled = false;

		baseTransform.rotation = baseRotation;

		if(mpComp != null)
		{
			// Notifies the linked pendulum's set only after this pendulum has stopped and reset
			// its rotation.
			mpComp.pendulumSet.checkIfAnyRunning();
		}
	}
	
	public override void UnableToActivate () {}
	public override void Revert () {}



	private void Update()
	{
		// Phase grows one radian per swingTime seconds, so a full period takes about 6.28 ×
		// swingTime seconds; the sine is mapped from -1..1 to a 0..1 blend.
		timer += Time.deltaTime / swingTime;
		float _normalTime = (Mathf.Sin(timer) + 1) / 2.0f;

		baseTransform.rotation = Quaternion.Lerp(leftRotation, rightRotation, _normalTime);


		if(!activatorsActive)
		{
			// Compares the target with the current z angle in 0 to 360, within 5 degrees: a target
			// of 50 matches 45 to 55.
			if(Mathf.Abs(actiavationAngle - baseTransform.rotation.eulerAngles.z) < 5)
			{
				activatorsActive = true;

				for (int _i = 0; _i < activators.Length; _i++)
				{
					activators[_i].Activate();
				}
			}
		}

		if(timer >= 6.28f && leftright)
		{
			Deactivate();
		}
		else if(!leftright && timer >= 3.14f)
		{
			Deactivate();
		}
	}

	private void SetTimer()
	{
		// 1.57 puts the sine at 1, so the swing starts at rightRotation; 5.1 gives a sine near
		// -0.93, a blend of about 0.04, close to leftRotation.
		if(angle > 0)
		{
			timer = 1.57f;
		}
		else
		{
			timer = 5.1f;
		}
	}

	public override void Restore ()
	{
		base.Restore ();
		
		enabled = false;

		baseTransform.rotation = baseRotation;
		// Amplitude is read back from the rest rotation, as in Start.
		angle = baseTransform.rotation.eulerAngles.z;

		
		for (int _i = 0; _i < activators.Length; _i++)
		{
			if(activators[_i] != null)
				activators[_i].Restore();
		}
		
		activatorsActive = false;
		pendulumCollider.isTrigger = false;
		SetTimer();
	}
	#endregion
} // ExtendedPendulum
