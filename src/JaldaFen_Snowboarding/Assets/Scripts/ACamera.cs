/*
 * A base camera that can jump to a checkpoint's x and y while keeping its own depth.
 */
using UnityEngine;

public abstract class ACamera : ABaseObject
{
	#region Public Methods
	public void SetCheckpointPosition(Vector3 _position) {
		baseTransform.position = new Vector3(_position.x, _position.y, baseTransform.position.z);
	}
	#endregion
}
