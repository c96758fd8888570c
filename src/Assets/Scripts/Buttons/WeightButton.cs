/*
 * Its press depth is the fraction of required pickables resting in its trigger, counted by
 * transform; e.g. one of two gives targetTimer 0.5, so the base class fires only at two or more.
 * Activate adds a DropVolume if none exists and enables the button. Restore empties the list
 * before the base reset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weight button.
/// </summary>
public class WeightButton : AButton {

	[SerializeField]
	private int requiredPickables=2;
	
	protected List<Transform> pickables=new List<Transform>();

	public override void Activate()
	{
		DropVolume dropVolumeObject = GetComponent<DropVolume>();
		if (dropVolumeObject==null){
            DropVolume dropVolume = gameObject.AddComponent<DropVolume>();
            dropVolume.setupDropVolume();
		}
		if (enabled)
		{
			return;
		}
		base.Activate();
		enabled = true;
	}

    // when collider enters trigger (probably rigidbody)
	protected override void TriggerEntered(Collider _collider){
		Pickable pickable = _collider.GetComponent<Pickable>();
		
		if (pickable == null)
			return;
		
		// Repeated entry events for the same transform are ignored, and only a first entry plays
		// its DropSound.
		if (!pickables.Contains(_collider.transform)){
			pickables.Add(_collider.transform);
			targetTimer = (float)pickables.Count/requiredPickables;
			DropSound ds=_collider.GetComponent<DropSound>();
			if(ds!=null){
				ds.PlayDropSound();
			}
		}
	}
	
	// when collider exits trigger
	protected override void TriggerExited(Collider _collider){
		Pickable pickable = _collider.GetComponent<Pickable>();
		
		if (pickable == null)
			return;
		
		if (pickables.Contains(_collider.transform))
		{
			pickables.Remove(_collider.transform);
		
			targetTimer = (float)pickables.Count/requiredPickables;
	    }
	}

    public override void Restore()
    {
		pickables.Clear();
        targetTimer = (float)pickables.Count / requiredPickables;
        base.Restore();
    }
}
