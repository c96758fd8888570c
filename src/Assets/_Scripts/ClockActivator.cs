/*
 * Polls a set of clock arms once per second while enabled. When the arms read the required
 * positions, it activates one list of activators and deactivates another. Update gates the check
 * with a one-second timer and picks either hour matching or fixed angle windows. Both checks turn
 * each arm's z rotation into a clockwise angle shifted by 15 degrees. Activate and Deactivate only
 * switch the component on and off, which starts or stops the polling.
 */
using UnityEngine;

public class ClockActivator : Activator 
{
	[System.Serializable]
	class ClockArmToHour
	{
		public Transform clockArm;
		public int hour;
	}

	#region variables
	// Reference variables

	[SerializeField]
	private ClockArmToHour[] clocksToHours;

	[SerializeField]
	private Activator[] toActivate;

	[SerializeField]
	private Activator[] toDeactivate;

	/// <summary>
	/// Seconds since the last check; it is reset to zero rather than reduced by one, so leftover
	/// time is dropped.
	/// </summary>
	private float timer;

	// Other variables
	[SerializeField]
	private bool isPrecise;
	#endregion

	#region methods
	// Activation methods
	private void Update()
	{
		timer+=Time.deltaTime;
		if (timer >= 1.0f)
		{
			timer = 0.0f;
			if (isPrecise)
			{
				CheckClocksPrecise();
			}
			else
			{
				CheckClocks();
			}
		}
	}

	private void CheckClocksPrecise()
	{
		for(int _i = 0; _i < clocksToHours.Length; _i++)
		{
			// Negates the 0 to 360 z angle so clockwise turns grow, wraps negatives back into 0 to
			// 360, and adds 15 so each 30-degree hour sector is centred on its mark.
			float _deg = - clocksToHours[_i].clockArm.rotation.eulerAngles.z;
			
			if(_deg < 0)
			{
				_deg += 360;
			}

			_deg += 15;
			if (_deg > 360)
			{
				_deg -= 360;
			}

			// Only arms 0, 1 and 2 have windows; the configured hour is not read here, and further
			// arms pass unchecked. The first arm outside its window ends the check without
			// activating.
			if (_i == 0)
			{
				if (_deg >= 280 && _deg <= 300)
				{

				}
				else
				{
					return;
				}
			}

			if (_i == 1)
			{
				if (_deg >= 38 && _deg <= 58)
				{

				}
				else
				{
					return;
				}
			}

			if (_i == 2)
			{
				if (_deg >= 83 && _deg <= 98)
				{

				}
				else
				{
					return;
				}
			}
		}

		
		ActivateActivators();
	}

	private void CheckClocks()
	{
		for(int _i = 0; _i < clocksToHours.Length; _i++)
		{
			float _deg = - clocksToHours[_i].clockArm.rotation.eulerAngles.z;
			
			if(_deg < 0)
			{
				_deg += 360;
			}

			_deg += 15;
			if (_deg > 360)
			{
				_deg -= 360;
			}

			// Example: z = 270 gives -270, then 90, then 105, and floor(105 / 30) = 3, so hour 3.
			// z = 10 gives 350, then 365, then 5, so hour 0.
			int _hour = Mathf.FloorToInt(_deg / 30.0f);


			// All arms must match before the activators fire, and they fire again at every later
			// check while the arms stay in place.
			if(_hour != clocksToHours[_i].hour)
				return;
		}

		
		ActivateActivators();
	}

	/// <summary>
	/// Activations run first, then deactivations.
	/// </summary>
	private void ActivateActivators()
	{
		for(int _i = 0; _i < toActivate.Length; _i++)
		{
			toActivate[_i].Activate();
		}

		for(int _i = 0; _i < toDeactivate.Length; _i++)
		{
			toDeactivate[_i].Deactivate();
		}
	}
	#endregion

	#region extern methods
	public override void Activate ()
	{
		base.Activate ();

		enabled = true;
	}

	public override void Deactivate ()
	{
		base.Deactivate ();

		enabled = false;
	}
	#endregion

	public override void UnableToActivate () {}
	public override void Revert () {}
} // ClockActivator
