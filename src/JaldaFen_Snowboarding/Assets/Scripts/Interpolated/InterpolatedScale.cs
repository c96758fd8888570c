/*
 * Scales the object's local scale between two configured vectors according to the interpolated
 * value.
 */
using UnityEngine;

public class InterpolatedScale : AInterpolatedObject {

	[SerializeField]
	private Vector3 fromScale;
	[SerializeField]
	private Vector3 toScale;
	
	protected override void SetInterpolatedValue () {
		baseTransform.localScale = Vector3.Lerp(fromScale, toScale, interpolatedValue);
	}
}
