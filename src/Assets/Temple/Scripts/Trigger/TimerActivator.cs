/*
 * Activator that shows a HUD countdown of maxTimeSeconds when activated; Deactivate and Restore
 * stop it and hide the timer.
 */
using UnityEngine;
using System.Collections;

public class TimerActivator : Activator, IRestoreable
{
	[SerializeField] private int maxTimeSeconds = 15;
	
	private bool isCounterVisible = false;
	
	/// <summary>
	/// The count is decremented before it is shown, so 15 shows 14 down to 00 as two digits, one
	/// per second, and hides a second after 00.
	/// </summary>
	private IEnumerator Countdown(int timer)
	{		
		HUDController.Instance.ShowTimer();
		while (timer > 0)
		{
			timer--;
			HUDController.Instance.SetTimer(string.Format("{0:D2}", timer));
			yield return new WaitForSeconds(1.0f);
		}
		
		isCounterVisible = false;
		HUDController.Instance.HideTimer();
	}
	
	private void StopTimer()
	{
		StopAllCoroutines();
		if (isCounterVisible)
		{
			HUDController.Instance.HideTimer();
		}		
		isCounterVisible = false;
	}
	
	public override void Activate()
	{
		base.Activate();
		// A second Activate while the countdown is running does not restart it.
		if (!isCounterVisible)
		{
			isCounterVisible = true;
			StartCoroutine(Countdown(maxTimeSeconds));
		}
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		StopTimer();
	}
	
	public override void UnableToActivate()
	{		
	}
	
	public override void Revert()
	{	
	}
	
	public override void Restore()
	{
		base.Restore();
		StopTimer();
	}
}
