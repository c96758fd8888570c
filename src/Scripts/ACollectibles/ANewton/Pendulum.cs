/*
 * Swings an object between mirrored Z rotations, using a sine of an internal timer. The timer
 * advances by deltaTime/swingTime, so a full cycle of 2π takes about 9.4 s with the default 1.5.
 * The first time world Z comes within 5 degrees of actiavationAngle, every listed activator is
 * activated. Update runs only while enabled, which Activate and SetPropertiesAndActivate turn on,
 * and Restore resets the pose, activators and phase.
 */
using UnityEngine;
using System;

[Serializable]
public class Pendulum : Activator, IRestoreable
{
	[SerializeField]
	private Activator[] activators;
	private bool activatorsActive;
	[SerializeField]
	private Collider pendulumCollider;
	[SerializeField]
	private float swingTime = 1.5f;
	[SerializeField]
	[Tooltip("Angle to activate activators")]
	private float actiavationAngle = 50f;
	private float angle;
	private float timer;

	public float Timer
	{
		get
		{
			return timer;
		}
	}

	private Quaternion baseRotation;
	private Quaternion leftRotation;
	private Quaternion rightRotation;

	private void Start()
	{
		baseRotation = baseTransform.rotation;
		
		RestoreManager.Instance.AddComponent(this);
		// eulerAngles.z lies in 0..360, so a tilt of 30 gives swing limits of -30 and 30.
		angle = baseTransform.rotation.eulerAngles.z;

		if (angle > 0)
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

	public void SetPropertiesAndActivate(float _maxAngle, float _dir)
	{
		// Phase 0 starts mid-swing heading right; phase 3.14 starts mid-swing heading left.
		timer = _dir > 0 ? 0 : 3.14f;

		angle = _maxAngle;
		if (_maxAngle > 0)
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

	public void StopInMiddle()
	{
		Deactivate();

		// A phase of 3.14 keeps the sine near zero, matching the middle pose set below.
		timer = 3.14f;

		baseTransform.rotation = Quaternion.Lerp(leftRotation, rightRotation, 0.5f);
	}

	public override void Activate()
	{
		// Prevents a second Activate from resetting the phase mid-swing.
		if (enabled) return;

		base.Activate();
		enabled = true;
		pendulumCollider.isTrigger = true;
		SetTimer();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		enabled = false;
	}

	public override void UnableToActivate()
	{
	}

	public override void Revert()
	{
	}

	private void Update()
	{
		timer += Time.deltaTime / swingTime;

		// Maps the sine to 0..1: -1 gives the left limit and 1 gives the right.
		float val = (Mathf.Sin(timer) + 1) / 2;
		baseTransform.rotation = Quaternion.Lerp(leftRotation, rightRotation, val);

		if (!activatorsActive)
		{
			// Compares in 0..360 degrees; with 50, the activators fire while z is between 45 and
			// 55.
			if (Mathf.Abs(actiavationAngle - baseTransform.rotation.eulerAngles.z) < 5f)
			{
				activatorsActive = true;

				for (int i = 0; i < activators.Length; i++)
				{
					activators[i].Activate();
				}
			}
		}
	}

	private void SetTimer()
	{
		if (angle > 0)
		{
			// 1.57 puts sin at about 1 (the right limit). 5.1 gives about 0.04 of the way, near
			// the left limit.
			timer = 1.57f;
		}
		else
		{
			timer = 5.1f;
		}
	}

	public override void Restore()
	{
		base.Restore();
		enabled = false;
		baseTransform.rotation = baseRotation;
		angle = baseTransform.rotation.eulerAngles.z;
		for (int i = 0; i < activators.Length; i++)
		{
			if (activators[i] != null)
			{
				activators[i].Restore();
			}
		}
		activatorsActive = false;
		pendulumCollider.isTrigger = false;
		SetTimer();
	}
}
