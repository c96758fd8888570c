/*
 * Records its starting position and registers with RestoreManager in Start, which needs
 * RestoreManager.Instance to be set already; Restore puts the object back there and stops its
 * rigidbody.
 */
using UnityEngine;

public class RestoreableObject : Activator, IRestoreable {

	private Vector3 basePosition;

	void Start () {
		basePosition = baseTransform.position;
		RestoreManager.Instance.AddComponent(this);
	}

	#region Implementation of IRestoreable

	public override void Restore()
	{
		base.Restore();
		this.baseTransform.position = basePosition;
		if(this.baseRigidbody != null)
		{
			this.baseRigidbody.velocity = Vector3.zero;
			this.baseRigidbody.angularVelocity = Vector3.zero;
		}
	}

	#endregion

	public override void Activate()
	{
		base.Activate();
		this.baseRigidbody.WakeUp();
	}
	public override void UnableToActivate()
	{
	}
	public override void Deactivate()
	{
		base.Deactivate();
		// Motion is zeroed before Sleep so the body stays still until Activate wakes it.
		if(this.baseRigidbody != null)
		{
			this.baseRigidbody.velocity = Vector3.zero;
			this.baseRigidbody.angularVelocity = Vector3.zero;
			this.baseRigidbody.Sleep();
		}
	}
	public override void Revert()
	{
	}
}
