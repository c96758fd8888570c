/*
 * Rotates the object about its local Z axis by the interpolated value, keeping the X and Y angles
 * it started with.
 */
using UnityEngine;

public class InterpolatedRotator : AInterpolatedObject {

	private float fromRotation;

	[SerializeField]
	private float toRotation;

	private Vector3 startRotation;

	protected override void Initialize() {
		base.Initialize();
		startRotation = baseTransform.localRotation.eulerAngles;
	}

	protected override void SetInterpolatedValue () {
		// Mathf.Lerp clamps the value to 0..1, so only the Z angle sweeps from fromRotation to
		// toRotation.
		baseTransform.localRotation = Quaternion.Euler(startRotation.x, startRotation.y, Mathf.Lerp(fromRotation, toRotation, interpolatedValue));
	}
}
