using UnityEngine;

/// <summary>
/// Base of the game's objects: caches its components before the derived classes initialize.
/// </summary>
public abstract class ABaseObject : MonoBehaviour
{
	#region Cached Components
	protected Transform baseTransform;
	protected GameObject baseGameObject;
	protected Rigidbody baseRigidbody;
	#endregion

	#region Getters
	public Transform BaseTransform { get { return baseTransform; } }
	public Rigidbody BaseRigidbody { get { return baseRigidbody; } }
	#endregion

	#region Init
	void Awake()
	{
		baseTransform = transform;
		baseGameObject = gameObject;
		baseRigidbody = rigidbody;
		Initialize();
	}

	protected virtual void Initialize()
	{
	}
	#endregion
}
