/*
 * Blends the renderer material's main texture tiling and offset between two configured pairs
 * according to the interpolated value.
 */
using UnityEngine;

public class InterpolatedMaterialTilingAndOffset : AInterpolatedObject {

	[SerializeField]
	private Vector2 fromTiling;
	[SerializeField]
	private Vector2 toTiling;
	[SerializeField]
	private Vector2 fromOffset;
	[SerializeField]
	private Vector2 toOffset;

	/// <summary>
	/// Vector2.Lerp clamps to 0..1, so a value of 0.5 gives the midpoint of each pair. Nothing
	/// happens while renderer is null.
	/// </summary>
	protected override void SetInterpolatedValue () {
		if (renderer != null) {
			renderer.material.mainTextureScale = Vector2.Lerp (fromTiling, toTiling, interpolatedValue);
			renderer.material.mainTextureOffset = Vector2.Lerp (fromOffset, toOffset, interpolatedValue);
			
		}
	}

}
