// Stand-in for Unity's physics types (Rigidbody, the colliders, Collision, Physics.Raycast). It simulates
// nothing: bodies keep the values set on them, forces change velocities, the host reports contacts, and the
// raycast finds the nearest enabled box on the mask's layers. Unity itself can't be had here: see README.
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public enum CollisionDetectionMode { Discrete, Continuous }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		bool sleeping;

		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1, maxAngularVelocity = 7;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;

		/// <summary>
		/// Velocity changes at once, even on kinematic bodies, unlike Unity, which applies forces
		/// at the next physics step and not to kinematic bodies; constraints and sleeping are
		/// ignored too.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
		public void WakeUp() { sleeping = false; }
		public void Sleep() { sleeping = true; }
		public bool IsSleeping() { return sleeping; }

		Vector3 Change(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return force / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				case ForceMode.Impulse: return force / mass;
				default: return force;
			}
		}
	}

	// A box of the given size (scaled by the transform) around its center.
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center, size = Vector3.one;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody != null)
						return t.rigidbody;
				return null;
			}
		}

		Vector3 HalfSize { get { return Vector3.Scale(size, transform.lossyScale) / 2; } }

		public Bounds bounds
		{
			get
			{
				Vector3 half = HalfSize;
				Quaternion r = transform.rotation;
				Vector3 x = r * new Vector3(half.x, 0, 0), y = r * new Vector3(0, half.y, 0), z = r * new Vector3(0, 0, half.z);
				Vector3 extents = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
					Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
				return new Bounds(transform.TransformPoint(center), extents * 2);
			}
		}

		// Where a ray from outside enters the turned box: the distance, and the face's normal.
		internal bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 o = inverse * (origin - transform.TransformPoint(center)), d = inverse * direction, half = HalfSize;
			float enter = float.MinValue, exit = float.MaxValue;
			normal = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float ha = axis == 0 ? half.x : axis == 1 ? half.y : half.z;
				if (Mathf.Abs(da) < 1e-8f)
				{
					if (Mathf.Abs(oa) > ha)
					{
						distance = 0;
						return false;
					}
					continue;
				}
				float t1 = (-ha - oa) / da, t2 = (ha - oa) / da;
				if (System.Math.Min(t1, t2) > enter)
				{
					enter = System.Math.Min(t1, t2);
					float side = da > 0 ? -1 : 1;
					normal = transform.rotation * new Vector3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
				}
				exit = System.Math.Min(exit, System.Math.Max(t1, t2));
			}
			distance = enter;
			return enter > 1e-4f && enter <= exit;
		}
	}

	public class BoxCollider : Collider
	{
	}

	/// <summary>
	/// Treated as a box of size, like every collider here, not as the mesh's shape as in Unity.
	/// </summary>
	public class MeshCollider : Collider
	{
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Transform transform;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;

		// What one side is told of the other: its body (or, with none, its collider) and the contact.
		internal static Collision With(Collider other, Vector3 relativeVelocity, Vector3 point, Vector3 normal)
		{
			Rigidbody body = other.attachedRigidbody;
			return new Collision
			{
				gameObject = body != null ? body.gameObject : other.gameObject,
				transform = body != null ? body.transform : other.transform,
				relativeVelocity = relativeVelocity,
				contacts = new[] { new ContactPoint { point = point, normal = normal } }
			};
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			direction = direction.normalized;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				float along;
				Vector3 normal;
				if (collider.Raycast(origin, direction, out along, out normal) && along <= distance && along < hitInfo.distance)
					hitInfo = new RaycastHit { collider = collider, point = origin + direction * along, normal = normal, distance = along };
			}
			return hitInfo.collider != null;
		}
	}
}
