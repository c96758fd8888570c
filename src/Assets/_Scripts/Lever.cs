/*
 * A three-position lever flipped by collisions. A hit on one side of the lever model swings it one
 * step away from that side, animating over about half a second. The finished position is then
 * reported to the linked LeversActivator. States map to angles 45 (LEFT), 0 (NEUTRAL) and -45
 * (RIGHT). Restore snaps the lever back to neutral.
 */
using UnityEngine;
using System.Collections;

public class Lever : ABaseObject, IRestoreable
{
	#region variables

	/// <summary>
	/// Derived from currentAngle only when an animation finishes.
	/// </summary>
	private LeverState currentState;
	private float currentAngle;

	#region references
	[SerializeField]
	private LeversActivator activator;
	[SerializeField]
	private GameObject leverObject;

	[SerializeField]
	private AudioClip switchSound;
	#endregion
	
	#endregion
	
	#region methods

	#region properties
	public LeverState CurrentState
	{
		get
		{
			return currentState;
		}
	}
	#endregion

	#region MonoBehaviour
	void Start()
	{
		RestoreManager.Instance.AddComponent(this);
	}

	private void OnCollisionEnter(Collision _col)
	{
		// Hits during a running animation are ignored.
		if(executing)
			return;

		StartCoroutine(ChangeLever(_col.transform.position));
	}
	#endregion

	/// <summary>
	/// True while ChangeLever runs; it keeps animations from overlapping.
	/// </summary>
	private bool executing;

	private IEnumerator ChangeLever(Vector3 hitPosition)
	{
		executing = true;

		// The sign of the hit's x in the lever's local space picks the side.
		float side = leverObject.transform.InverseTransformPoint(hitPosition).x;

		float nextAngle = 0;

		// Negative side: NEUTRAL goes to -45 (RIGHT), LEFT returns to 0, and an already RIGHT
		// lever ignores the hit. The positive side mirrors this.
		if(side < 0)
		{
			if(currentState == LeverState.RIGHT)
			{
				executing = false;
				yield break;//Return (ignore this trigger)
			}
			else if(currentState == LeverState.LEFT)
			{
				nextAngle = 0;
			}
			else
			{
				nextAngle = -45;
			}
		}
		else
		{
			if(currentState == LeverState.LEFT)
			{
				executing = false;
				yield break;//Return (ignore this trigger)
			}
			else  if(currentState == LeverState.RIGHT)
			{
				nextAngle = 0;
			}
			else
			{
				nextAngle = 45;
			}
		}

		gameObject.PlaySound(switchSound, false, 1f);

		float timer = 0.0f;

		while (timer <= 1.0f)
		{
			leverObject.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(currentAngle, nextAngle, timer));	

			// The blend advances 2 per second, so the move takes about 0.5 s, roughly 30 frames at
			// 60 frames per second.
			timer += Time.deltaTime * 2.0f;
			
			yield return null;
		}

		currentAngle = nextAngle;

		// Exact float comparisons work because currentAngle is only ever 0, 45 or -45.
		if(currentAngle == 0)
			currentState = LeverState.NEUTRAL;
		else if(currentAngle == 45)
			currentState = LeverState.LEFT;
		else
			currentState = LeverState.RIGHT;

		// The activator sees the new state only after the animation ends.
		activator.CheckLevers();
		executing = false;
	}

	public void Restore ()
	{
		// Stops any running animation before snapping to neutral.
		StopAllCoroutines();
		currentAngle = 0;
		currentState = LeverState.NEUTRAL;
		leverObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
	}

	#endregion
} // Lever
