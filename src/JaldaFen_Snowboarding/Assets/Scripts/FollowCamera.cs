/*
 * Each frame, after the updates, it eases the camera toward the target's x and y at its own z,
 * covering FollowRate × deltaTime of the gap: a rate of 10 at 60 fps closes a sixth of it each
 * frame.
 */
using UnityEngine;

public class FollowCamera : ACamera
{
	#region Inspector Variables
	[SerializeField]
	private Transform target;

	[SerializeField]
	private CameraProperties properties;
	#endregion

	#region Getters and Setters
	public Transform Target { get { return target; } set { target = value; } }
	public CameraProperties Properties { get { return properties; } }
	#endregion

	#region Unity Methods
	void LateUpdate() {
		if (target == null) {
			return;
		}
		Vector3 targetPosition = new Vector3(target.position.x, target.position.y, baseTransform.position.z);
		baseTransform.position = Vector3.Lerp(baseTransform.position, targetPosition, properties.FollowRate * Time.deltaTime);
	}
	#endregion
}
