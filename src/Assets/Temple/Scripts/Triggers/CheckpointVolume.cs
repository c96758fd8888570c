/*
 * Trigger that, when a collider whose parent carries a Player enters, sets that player's
 * checkpoint to the position of restorePosition.
 */
using UnityEngine;

public class CheckpointVolume : ATriggerVolume
{
	[SerializeField] private Transform restorePosition;
	
	protected override void TriggerEntered(Collider _collider)
	{
		if (_collider.transform.parent != null)
		{
			Player _player = _collider.transform.parent.GetComponent<Player>();
			if (_player != null)
			{
				_player.SetCheckpointPosition(restorePosition.position);
			}
		}
    }

    public Transform RestorePosition
    {
        get { return restorePosition; }
    }
}
