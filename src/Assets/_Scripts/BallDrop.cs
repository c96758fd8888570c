/*
 * Keeps three spawned balls and hands them out one per activation. Initialize clones the reference
 * ball three times and stacks them above the drop point, queueing all three. Activate releases the
 * head of that queue just below the drop point. Deactivate restacks every ball and refills the
 * queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallDrop : Activator 
{
	[SerializeField]
	private Pickable ballItemReference;

	[SerializeField]
	private Transform dropPoint;

	/// <summary>
	/// Every ball spawned, in spawn order; Activate reads indexes 0 to 2 directly.
	/// </summary>
	private List<Pickable> balls = new List<Pickable>();
	/// <summary>
	/// Queue of balls waiting to be dropped; the head is released next.
	/// </summary>
	private List<Pickable> activeBalls = new List<Pickable>();


	protected override void Initialize ()
	{
		base.Initialize ();

		activeBalls.Clear();

		// Stacks the balls 2 units apart, so ball 2 starts 4 units above the drop point.
		for(int i = 0; i < 3; i++)
		{
			Pickable newBall = Instantiate(ballItemReference) as Pickable;
			newBall.transform.position = dropPoint.position + Vector3.up * i * 2;

			balls.Add(newBall);
			activeBalls.Add(newBall);
		}
	}
	public override void Activate ()
	{
		base.Activate ();

		// Requeues any ball that is neither queued nor has its Pickable component enabled; a
		// dropped ball stays enabled and is skipped.
		for(int i = 0; i < 3; i++)
		{
			if(!activeBalls.Contains(balls[i]) && !balls[i].enabled)
			{
				activeBalls.Add(balls[i]);
			}
		}

		// With an empty queue nothing is released beyond the base activation.
		if(activeBalls.Count > 0)
		{
			activeBalls[0].enabled = true;
			activeBalls[0].gameObject.SetActive(true);
			activeBalls[0].transform.position = dropPoint.position + Vector3.down;
			activeBalls.RemoveAt(0);
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();

		activeBalls.Clear();

		// Rebuilds the queue in spawn order and restacks every ball at its starting height,
		// dropped or not.
		for(int i = 0; i < balls.Count; i++)
		{
			Pickable ball = balls[i];
			ball.transform.position = dropPoint.position + Vector3.up * i * 2;

			activeBalls.Add(ball);
		}
	}

	public override void UnableToActivate () {}
	public override void Revert () {}
}
