/*
 * A balance scale driven by the items resting on two ScaleButtons. Each physics step sums both
 * sides and turns their difference into a target in 0..1. It moves a shared value toward that
 * target, which drives the interpolated objects (the left object gets the mirrored value). A
 * second value follows the raw difference to tilt the rotator. The first time the difference
 * equals targetWeight or -7, every non-null objectsToActivate entry is activated once, and it
 * stays latched until Restore.
 */
using UnityEngine;

public class Scale : Activator, IRestoreable {
	[SerializeField]
	private AInterpolatedObject[] objectsToInterpolate;
	[SerializeField]
	private ScaleButton leftScaleButton;
	[SerializeField]
	private AInterpolatedObject leftInterpolatedObject;
	[SerializeField]
	private ScaleButton rightScaleButton;
	[SerializeField]
	private AInterpolatedObject rightInterpolatedObject;
	[SerializeField]
	private Transform rotator;

	[SerializeField]
	private Activator[] objectsToActivate;

	[SerializeField]
	private int targetWeight = 5;

	[SerializeField]
	private ScaleItem[] scaleItems;
	/// <summary>
	/// Sum over scaleItems, used to scale the difference into the 0..0.5 swing.
	/// </summary>
	private float totalWeight;

	private bool isActivated;

	/// <summary>
	/// Current balance in 0..1, where 0.5 is level.
	/// </summary>
	private float scaleTimer = 0.5f;
	private float targetScale = 0.5f;

	/// <summary>
	/// Smoothed weight difference that sets the rotator angle.
	/// </summary>
	private float lastMiddleWeight = 0.5f;

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	protected override void Initialize() {
		base.Initialize();

		for (int i = 0; i < scaleItems.Length; i++) {
			totalWeight += scaleItems[i].weight;
		}
	}

	/// <summary>
	/// Fixeds the update.
	/// </summary>
	private void FixedUpdate() {
		float leftWeight = 0;
		float rightWeight = 0;
		for (int i = 0; i < leftScaleButton.ScaleItems.Count; i++) {
			leftWeight += leftScaleButton.ScaleItems[i].weight;
		}
		for (int i = 0; i < rightScaleButton.ScaleItems.Count; i++) {
			rightWeight += rightScaleButton.ScaleItems[i].weight;
		}

		float weightDifference = rightWeight - leftWeight;
		if (weightDifference == 0) {
			targetScale = 0.5f;
		}
		else {
			// For example, with a total of 10 and right 7 against left 3, the difference is 4, so
			// the offset is 0.2 and the target is 0.7. Lerp clamps the fraction, so the target
			// stays within 0..1.
			targetScale = Mathf.Lerp(0, 0.5f, Mathf.Abs(weightDifference) / totalWeight);
			targetScale = weightDifference > 0 ? 0.5f + targetScale : 0.5f - targetScale;
		}

		// Moves one unit per second of physics time, with a ±0.025 dead band so it does not jitter
		// around the target.
		if (scaleTimer > targetScale + 0.025f) {
			scaleTimer -= Time.fixedDeltaTime;
		}
		else if (scaleTimer < targetScale - 0.025f) {
			scaleTimer += Time.fixedDeltaTime;
		}

		for (int i = 0; i < objectsToInterpolate.Length; i++) {
			objectsToInterpolate[i].InterpolatedValue = scaleTimer;
		}
		leftInterpolatedObject.InterpolatedValue = 1 - scaleTimer;
		rightInterpolatedObject.InterpolatedValue = scaleTimer;

		// Follows the difference at 10 per second, with a 0.1 dead band.
		if (lastMiddleWeight > weightDifference + 0.1f) {
			lastMiddleWeight -= Time.fixedDeltaTime * 10;
		}
		else if (lastMiddleWeight < weightDifference - 0.1f) {
			lastMiddleWeight += Time.fixedDeltaTime * 10;
		}

		if (!isActivated) {
			if (weightDifference == targetWeight || weightDifference == -7) {
				isActivated = true;
				for (int i = 0; i < objectsToActivate.Length; i++) {
					if (objectsToActivate[i] != null) {
						objectsToActivate[i].Activate();
					}
				}
			}
		}

		// Each unit of smoothed difference adds 30 degrees, so a difference of 2 gives 60.
		rotator.transform.localRotation = Quaternion.Euler(0, 0, 30f * lastMiddleWeight);


	}

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public override void Activate() {
		base.Activate();
		enabled = true;
	}

	/// <summary>
	/// Deactivate this instance.
	/// </summary>
	public override void Deactivate() {
		base.Deactivate();
		enabled = false;
	}

	/// <summary>
	/// Restore this instance.
	/// </summary>
	public override void Restore() {
		base.Restore();
		enabled = false;
		// Clearing the latch lets the activation fire again after a reset.
		isActivated = false;
		scaleTimer = 0.5f;
		lastMiddleWeight = 0;
		targetScale = 0.5f;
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
