/*
 * On its first frame, fires every activator in the assigned trigger volume, then disables its own
 * game object.
 */
using UnityEngine;

public class ActivateNow : MonoBehaviour
{
	[SerializeField]
	ActivatorsTriggerVolume	activatorsTriggerVolume;

	protected bool			isDone;



	void Update()
	{	
		if (!isDone)
		{
			activatorsTriggerVolume.ActivateAllActivators();
			isDone = true;
			gameObject.SetActive(false);
		}
	}
}
