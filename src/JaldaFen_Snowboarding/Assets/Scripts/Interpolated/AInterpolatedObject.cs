/*
 * Holds one blend value; setting InterpolatedValue stores it and immediately calls the subclass's
 * SetInterpolatedValue to apply it.
 */
using UnityEngine;

public abstract class AInterpolatedObject : ABaseObject {

	protected float interpolatedValue;

	public float InterpolatedValue {
		get {
			return interpolatedValue;
		}
		set {
			interpolatedValue = value;
			SetInterpolatedValue();
		}
	}

	protected abstract void SetInterpolatedValue();
}
