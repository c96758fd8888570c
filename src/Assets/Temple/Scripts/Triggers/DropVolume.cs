/*
 * Calls Release on the entering player's pickup controller; setupDropVolume limits it to the
 * player layer, mask 256.
 */
using UnityEngine;

public class DropVolume : ATriggerVolume
{
	protected override void TriggerEntered(Collider _collider)
	{
		Player _player = _collider.GetComponentInParent<Player>();
		if (_player != null && _player.pickupController != null)
		{
			_player.pickupController.Release();
		}
	}

	public void setupDropVolume()
	{
		setActivationLayers(1 << LayersDefined.PLAYER);
	}
}
