using UnityEngine;

/// <summary>
/// Forwards Activate and Deactivate to every sub-activator; a null entry would throw.
/// </summary>
public class Pipe : Activator, IRestoreable {
	[SerializeField]
	private Activator[] subActivators;

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public override void Activate() {
		base.Activate();

		for (int i = 0; i < subActivators.Length; i++) {
			subActivators[i].Activate();
		}
	}

	/// <summary>
	/// Unusable.
	/// </summary>
	public override void UnableToActivate() {}

	/// <summary>
	/// Deactivate this instance.
	/// </summary>
	public override void Deactivate() {
		base.Deactivate();

		for (int i = 0; i < subActivators.Length; i++) {
			subActivators[i].Deactivate();
		}
	}

	/// <summary>
	/// Unusable.
	/// </summary>
	public override void Revert() {}

	/// <summary>
	/// Restore this instance.
	/// </summary>
	public override void Restore() {
		base.Restore();
		// Restore also deactivates all sub-activators.
		Deactivate();
	}
}
