using UnityEngine;
using System.Collections;

/// <summary>
/// Custom tween animation controlled by animation curve.
/// </summary>
public class TweenAnimation : MonoBehaviour
{
	public AnimationCurve	curve;							// animation curve defining tween curve
	public float			startDelay	= 2.0f;				// animation delay before starting
	public float			duration	= 2.0f;				// animation duration

	// ---------------------------------
	void	Start()
	{
		StartCoroutine(Tween());	// start tween at start
	}

	// ---------------------------------
	IEnumerator	Tween()
	{
		yield return new WaitForSeconds(startDelay);	// wait before animation time

		float	t	= Time.time;	// start time
		// The check uses Time.time, so the tween follows Time.timeScale. The curve is sampled
		// after each frame's wait, so the first sample is already past 0.
		while (Time.time - t < duration)	// while animation not ended
		{
			yield return 0;		// wait for next frame
			float	val	= curve.Evaluate((Time.time - t) / duration);	// evaluate curve time based
			// The last sample can fall past duration, giving a ratio above 1. The clamp keeps
			// _Cutoff within 0–1.
			renderer.material.SetFloat("_Cutoff", Mathf.Clamp(val, 0, 1));		
		}
	}


}
