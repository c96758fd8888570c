/*
 * Runs a row of pendulums started through Run with a direction. If all pendulums hang level
 * (within 0.5 of the first in local y, and the first at or below -9), only an end pendulum starts
 * the run. The set then bounces motion between the two outer pendulums: when the current one's
 * Pendulum.Timer passes startTimer, it is stopped and the opposite end starts in the opposite
 * direction. Doors activate 1.8 s after a valid start and revert once durationTime passes since
 * the last Run. Otherwise, the motion is handed to the last neighbour in the push direction that
 * hangs within 1 unit.
 */
using UnityEngine;

public class NewtonPendulumSet : Activator, IRestoreable
{
	[SerializeField]
	private ManipulativePendulum[] pendulums;
	private ManipulativePendulum currentPendulum;

	[SerializeField]
	private float durationTime = 5f;
	/// <summary>
	/// Seconds since the last Run. Update reverts the doors once it exceeds durationTime.
	/// </summary>
	private float timer;

	public bool isRunning;
	public bool isValid;
	private float startTimer;
	private float lastDir;

	private ManipulativePendulum mostLeft;
	private ManipulativePendulum mostRight;

	[SerializeField]
	private Activator doors;

	protected float timeForDoors;

	private void StartPendulum()
	{
		timer = 0;
	}

	public void checkIfAnyRunning()
	{

		for (int i = 0; i < pendulums.Length; i++)
		{
			if (pendulums[i].activated)
			{
				return;
			}
		}
		// isRunning is cleared only when no pendulum reports activated.
		isRunning = false;

	}

	private void Update()
	{
		timer = timer + Time.deltaTime;
		if (timer > durationTime)
		{
			currentPendulum = null;
			isRunning = false;

			doors.Revert();
		}

		// Pendulum.SetPropertiesAndActivate starts phase 0 or 3.14, so 3.14 and 6.28 are each half
		// a sine cycle later, when the swing is back in the middle.
		if (currentPendulum != null && currentPendulum.Pendulum.Timer > startTimer && isValid)
		{
			currentPendulum.StopPendulum();

			if (currentPendulum == mostLeft)
				currentPendulum = mostRight;
			else
				currentPendulum = mostLeft;

			// Each hand-off reverses direction, so the ends alternate.
			lastDir *= -1;
			startTimer = lastDir > 0 ? 3.14f : 6.28f;
			currentPendulum.StartPendulum(30f, lastDir);
		}

		// A zero timeForDoors means no door activation is pending.
		if (timeForDoors > 0 && timeForDoors <= Time.time)
		{
			doors.Activate();
			timeForDoors = 0;
		}
	}

	public void Run(ManipulativePendulum _pendulum, float _dir, bool isPickable = false)
	{
		// Ignored while a valid run is in progress.
		if (isRunning)
		{
			return;
		}

		isValid = true;
		float initY = pendulums[0].transform.localPosition.y;

		for (int i = 1; i < pendulums.Length; i++)
		{
			if (Mathf.Abs(pendulums[i].transform.localPosition.y - initY) > 0.5f)
			{
				isValid = false;
				break;
			}
		}

		if (initY > -9) isValid = false;

		// A level row only reacts to an end pendulum.
		if (isValid && _pendulum != mostLeft && _pendulum != mostRight)
			return;

		if (isValid)
		{
			if (_pendulum == mostLeft)
				_dir = 1;
			else
				_dir = -1;

			isRunning = true;
			timeForDoors = Time.time + 1.8f;
			// The far end starts moving, as in a real cradle.
			if (_pendulum == mostLeft)
				currentPendulum = mostRight;
			else
				currentPendulum = mostLeft;
		}
		else
		{
			currentPendulum = _pendulum;
		}

		if (!isValid)
		{
			if (_dir > 0)
			{
				int pendulumIndex = 0;
				for (int j = 0; j < pendulums.Length; j++)
				{
					if (pendulums[j] == _pendulum)
					{
						pendulumIndex = j;
						break;
					}
				}

				if (pendulumIndex < pendulums.Length - 1)
				{
					// Walks right from the pushed pendulum and stops at the first one more than 1
					// unit off in y. For example, pushing index 2 when 3 is level and 4 is not
					// starts index 3.
					for (int j = pendulumIndex; j < pendulums.Length; j++)
					{
						if (Mathf.Abs(_pendulum.transform.localPosition.y - pendulums[j].transform.localPosition.y) > 1) break;

						currentPendulum = pendulums[j];
					}
				}
			}
			else if (_dir < 0)
			{
				int pendulumIndex = 0;
				for (int j = 0; j < pendulums.Length; j++)
				{
					if (pendulums[j] == _pendulum)
					{
						pendulumIndex = j;
						break;
					}
				}

				if (pendulumIndex > 0)
				{
					for (int j = pendulumIndex; j >= 0; j--)
					{
						if (Mathf.Abs(_pendulum.transform.localPosition.y - pendulums[j].transform.localPosition.y) > 1) break;
						currentPendulum = pendulums[j];
					}
				}
			}
		}

		startTimer = _dir > 0 ? 3.14f : 6.28f;
		lastDir = _dir;
		currentPendulum.StartPendulum(30f, _dir);
		// Resets the run timer.
		StartPendulum();
	}

	public void HitOther(ManipulativePendulum _pendulum)
	{
		return;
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
	}

	private void Start()
	{
		RestoreManager.Instance.AddComponent(this);

		// Outer pendulums are chosen by world x, not array order.
		mostLeft = pendulums[0];
		mostRight = pendulums[pendulums.Length-1];

		for (int i = 0; i < pendulums.Length; i++)
		{
			if(pendulums[i].transform.position.x > mostRight.transform.position.x)
			{
				mostRight = pendulums[i];
			}
			else if(pendulums[i].transform.position.x < mostLeft.transform.position.x)
			{
				mostLeft = pendulums[i];
			}
		}

		// Update, door timing included, waits until Activate enables the component.
		enabled = false;
	}

	public override void Restore()
	{
		base.Restore();

		enabled = false;

		timer = 0;
		isRunning = false;
		isValid = false;
		startTimer = 0;
		lastDir = 0;
		timeForDoors = 0;
	}

	/// <summary>
	/// Unusable.
	/// </summary>
	public override void UnableToActivate() {}

	/// <summary>
	/// Unusable.
	/// </summary>
	public override void Revert() {}
}
