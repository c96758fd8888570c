/*
 * Runs a list of timed steps on a scene object: RotateSequenceElement eases the object's transform
 * from its rotation at Begin to a fixed target rotation, then raises OnEnd. SequenceObject owns
 * the element list and a BehaviourSequence built in Start, and it is driven through the Activator
 * calls. Activate enables the component so Unity calls Update, which advances the sequence each
 * frame, and Deactivate disables it again. Restore resets the sequence and puts the transform back
 * where it was at Start.
 */
#region

using UnityEngine;
using System.Collections.Generic;

#endregion

#region

#endregion

#region

#endregion

#region

#endregion

/// <summary>
/// Begin must run before Update, since it sets the owning object, the start rotation and the easer.
/// </summary>
[System.Serializable]
public class RotateSequenceElement : SequenceElement
{
	[SerializeField]
	protected
		Vector3 rotationAngle;
	[SerializeField]
	protected
		EaseType
			easingFunction;

	float timer = 0;

	Vector3 baseRotation;

	Easer easer;

	#region Constructors

	public RotateSequenceElement()
	{
		elementType = SequenceElementType.Rotate;
	}
	#endregion

	#region Properties

	public EaseType EasingFunction {
		get { return easingFunction; }
		set { easingFunction = value; }
	}

	public Vector3 RotationAngle {
		get { return rotationAngle; }
		set { rotationAngle = value; }
	}
	#endregion

	#region Public methods

	public override void Begin(SequenceObject _object)
	{
		base.Begin(_object);
		// The start rotation is captured per Begin; the target is absolute, not an offset from it.
		baseRotation = _object.BaseTransform.rotation.eulerAngles;
		timer = 0;
		easer = Ease.FromType(easingFunction);
	}

	public override void Update()
	{
		base.Update();

		// Progress is scaled by 0.1, so with RotationSpeed 1 the timer reaches 1 after 10 seconds,
		// and with RotationSpeed 2 after 5.
		timer += Time.deltaTime * sequenceObject.RotationSpeed * 0.1f;
		sequenceObject.BaseTransform.rotation = Quaternion.Lerp(Quaternion.Euler(baseRotation), Quaternion.Euler(rotationAngle), easer(timer));
		
		// The element does not stop by itself; OnEnd is invoked on every Update from here on while
		// it keeps being updated.
		if(timer >= 1.0f)
		{
			if(OnEnd != null)
				OnEnd(); 
		}
	}
	#endregion
}

[System.Serializable]
public class SequenceElement : ScriptableObject
{
	protected SequenceElementType elementType;

	protected SequenceObject sequenceObject;

	public System.Action OnEnd;

	#region Constructors

	public SequenceElement()
	{
	}
	
	#endregion
	
	#region Properties
	
	public string NameType { get { return elementType.ToString(); } }

	#endregion
	
	#region Public methods

	public virtual void Begin(SequenceObject _object)
	{
		sequenceObject = _object;
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Clears the owner, so a subclass Update that uses it will throw if called after End.
	/// </summary>
	public virtual void End()
	{
		sequenceObject = null;
	}

	#endregion
}

public class SequenceObject : Activator, IRestoreable
{
	#region Parameters

	[SerializeField]
	List<SequenceElement>
		elements;

	BehaviourSequence
		sequenceBehaviour;

	[SerializeField]
	float
		movementSpeed = 1.0f;
	[SerializeField]
	float
		rotationSpeed = 1.0f;
	[SerializeField]
	bool
		loopSequence = true;

	Quaternion
		startRotation;
	Vector3
		startPosition;

	#endregion

	#region Constructors

	public SequenceObject()
	{
	}
	
	#endregion
	
	#region Properties
	
	public float MovementSpeed { get { return movementSpeed; } set { movementSpeed = value; } }
	public float RotationSpeed { get { return rotationSpeed; } set { rotationSpeed = value; } }
	public bool LoopSequence { get { return loopSequence; } set { loopSequence = value; } }

	#endregion
	
	#region Unity methods

	/// <summary>
	/// Start disables the component, so the sequence does not advance until Activate.
	/// </summary>
	void Start()
	{
		RestoreManager.Instance.AddComponent(this);

		// Position is cached in local space but rotation in world space, and Restore writes them
		// back the same way.
		startPosition = baseTransform.localPosition;
		startRotation = baseTransform.rotation;

		sequenceBehaviour = new BehaviourSequence(this);

		// Looping is decided once here; changing LoopSequence later does not add or remove this
		// handler.
		if(loopSequence)
		{
			sequenceBehaviour.OnEnd += ()=>{sequenceBehaviour.Reset();};
		}

		enabled = false;
	}

	void Update()
	{
		sequenceBehaviour.Update();
	}
	#endregion

	#region Public methods

	public void AddElement(SequenceElement _element)
	{
		elements.Add(_element);
	}

	public SequenceElement GetElementAt(int _index)
	{
		// An index at or past the end returns null, while a negative index still reaches the list
		// indexer and throws.
		if(elements.Count == 0 || _index >= elements.Count)
			return null;

		return elements[_index];
	}

	public override void Restore()
	{
		base.Restore();

		sequenceBehaviour.Reset();

		baseTransform.rotation = startRotation;
		baseTransform.localPosition = startPosition;
	}

	public override void Activate()
	{
		base.Activate();

		enabled = true;
	}
	public override void UnableToActivate()
	{

	}
	public override void Deactivate()
	{
		base.Deactivate();

		enabled = false;
	}
	public override void Revert()
	{

	}
	#endregion
}
