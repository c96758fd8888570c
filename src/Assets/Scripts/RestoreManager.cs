/*
 * Singleton registry of IRestoreable objects; RestoreObjects calls Restore on each of them in the
 * order they were registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class RestoreManager : ABaseObject
{
	static private RestoreManager _instance = null;

	List<IRestoreable> restoreableObjects;

	public static RestoreManager Instance
	{
		get
		{	return _instance;		}
	}

	public void AddComponent(IRestoreable _restoreable)
	{
		// Registering the same object twice has no effect, so it is restored once per pass.
		if(!restoreableObjects.Contains(_restoreable))
			restoreableObjects.Add(_restoreable);
	}

	public void RestoreObjects()
	{
		for(int i = 0; i < restoreableObjects.Count; i++)
			restoreableObjects[i].Restore();
	}

	protected override void Initialize ()
	{
		_instance = this;

		this.restoreableObjects = new List<IRestoreable>();
	}
}
