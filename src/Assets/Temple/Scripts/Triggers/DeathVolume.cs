/*
 * Calls Die on the Player above any entering collider, passing the offset from the volume to the
 * player.
 */
using UnityEngine;

public class DeathVolume : ATriggerVolume
{
	public Collider BaseCollider
	{
		get { return collider; }
	}

	protected override void TriggerEntered(Collider _collider)
	{
		Player _player = _collider.GetComponentInParent<Player>();
		if (_player != null)
		{
			_player.Die(_player.BaseTransform.position - baseTransform.position);
		}
	}
}
