/*
 * Drops a stream of pooled copies of an object from this transform's position to a target while
 * enabled, one every delayBetweenDrops seconds. Start fills a fixed pool of hidden clones and
 * disables the component until Activate. Update releases the next free clone through DropNext and
 * moves each visible clone along a straight line over dropTime seconds, hiding it on arrival.
 * Restore hides the whole pool and disables the component again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DropSet : Activator 
{
	#region variables

	#region helpers
	[System.Serializable]
	class ObjectToTimer
	{
		public GameObject obj;
		public float timer;
	}
	#endregion

	#region members
	// Pub members
	[SerializeField]
	private Transform targetPosition;
	
	// Priv members
	private Vector3 startPosition;

	[SerializeField]
	[Tooltip("Object that will be cloned")]
	private GameObject objectReference;

	[SerializeField]
	private int maxObjects;

	/// <summary>
	/// Index of the clone dropped last; DropNext tries the slot after it.
	/// </summary>
	private int currentId;

	private float globalTimer;

	[SerializeField]
	private float delayBetweenDrops = 0.2f;

	[SerializeField]
	private float dropTime = 2;

	private List<ObjectToTimer> objects = new List<ObjectToTimer>();
	#endregion
	
	#endregion
	
	#region methods
	#region MonoBehaviour
	private void Start()
	{
		startPosition = transform.position;

		// maxObjects must be at least 1, because with an empty pool the modulo in DropNext divides
		// by zero.
		for (int _i = 0; _i < maxObjects; _i++)
		{
			ObjectToTimer _newObject = new ObjectToTimer();

			_newObject.obj = Instantiate(objectReference) as GameObject;

			_newObject.obj.transform.parent = transform;
			_newObject.obj.transform.localPosition = Vector3.zero;
			_newObject.obj.SetActive(false);

			objects.Add(_newObject);
		}

		// Stays idle until Activate turns it on.
		enabled = false;
	}

	private void Update()
	{
		globalTimer+=Time.deltaTime;
		if(globalTimer > delayBetweenDrops)
		{
			globalTimer = 0;

			DropNext();
		}

		// Progress per frame: with dropTime 2 and a 0.02 s frame each clone advances 0.01,
		// reaching the target after 100 frames.
		float _timeFactor = Time.deltaTime / dropTime;

		for (int _i = 0; _i < objects.Count; _i++)
		{
			if(objects[_i].obj.activeSelf)
			{
				objects[_i].timer += _timeFactor;
				// Lerp clamps progress at 1, so a clone sits on the target for one frame before it
				// is hidden.
				objects[_i].obj.transform.position = Vector3.Lerp(startPosition, targetPosition.position, objects[_i].timer);

				if(objects[_i].timer > 1)
				{
					objects[_i].obj.SetActive(false);
				}
			}
		}
	}
	#endregion

	private void DropNext()
	{
		// Round robin: with 3 clones and currentId 2 the next slot is 0. Since currentId starts at
		// 0, the first drop uses slot 1.
		int _nextId = (currentId + 1) % objects.Count;

		// If that slot is still falling, nothing drops and currentId is unchanged, so the same
		// slot is tried at the next interval.
		if(!objects[_nextId].obj.activeSelf)
		{
			currentId = _nextId;
			objects[_nextId].timer = 0;
			objects[_nextId].obj.SetActive(true);
			objects[_nextId].obj.transform.position = startPosition;
		}
	}
	#endregion

	#region extern methods
	// Activation methods
	public override void Activate ()
	{
		// Ignores repeat activation while already running.
		if(enabled)
			return;


		base.Activate ();

		enabled = true;
	}

	public override void UnableToActivate () {}

	public override void Deactivate ()
	{
		base.Deactivate ();

		enabled = false;
	}

	public override void Revert () {}

	public override void Restore ()
	{
		base.Restore ();

		globalTimer = 0;

		for (int _i = 0; _i < objects.Count; _i++)
		{
			objects[_i].timer = 0;
			// Clones go back to the local origin under this transform and are hidden.
			objects[_i].obj.transform.localPosition = Vector3.zero;
			objects[_i].obj.SetActive(false);
		}

		enabled = false;
	}
	#endregion
} // DropSet
