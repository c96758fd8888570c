/*
 * Slides the object's local position from where it started towards toPosition, and optionally
 * enables a kill volume only near the start.
 */
using UnityEngine;

public class InterpolatedMover : AInterpolatedObject {

	private Vector3 fromPosition;
	[SerializeField]
	private Vector3 toPosition;
	[SerializeField] [Tooltip("Optional killing volume")]
	private Collider killVolume;
	[SerializeField]
	[Range(0, 0.9f)]
	private float enableKillVolumeBelowValue = 0.1f;

	/// <summary>
	/// The starting local position is captured here and used as the 0 end of the blend.
	/// </summary>
	protected override void Initialize() {
		base.Initialize();
		fromPosition = baseTransform.localPosition;
	}

	protected override void SetInterpolatedValue () {
		baseTransform.localPosition = Vector3.Lerp(fromPosition, toPosition, interpolatedValue);
		if (killVolume != null) {
			// With the default 0.1, a value of 0.05 turns the kill volume on and 0.5 turns it off.
			if (interpolatedValue < enableKillVolumeBelowValue) {
				killVolume.enabled = true;
			} else {
				killVolume.enabled = false;
			}
		}
	}
}
