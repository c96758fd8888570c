/*
 * Tells GameManager the level ended when any collider under a Player enters.
 */
using UnityEngine;

public class LevelEndVolume : ATriggerVolume
{
	protected override void TriggerEntered(Collider _collider)
	{
		if (_collider.GetComponentInParent<Player>() != null)
		{
			GameManager.Instance.LevelEnded();
		}
	}
}
