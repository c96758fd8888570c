#region

using UnityEngine;

#endregion

#region

#endregion

#region

#endregion

#region

#endregion

/// <summary>
/// Extension methods for Collider class.
/// </summary>
public static class ColliderExtension
{
	/// <summary>
	/// Gets the rigidbody attached to collider. Searches in parent if needed.
	/// </summary>
	/// <returns>The rigidbody component</returns>
	/// <param name="collider">Collider.</param>
	public static Rigidbody GetRigidbody(this Collider collider)
	{
		Rigidbody
			body = collider.rigidbody;

		// Only the direct parent is searched. A rigidbody further up the hierarchy is not found,
		// and null is returned.
		if(body == null && collider.transform.parent != null)
			 body = collider.transform.parent.rigidbody;

		return body;
	}
}
