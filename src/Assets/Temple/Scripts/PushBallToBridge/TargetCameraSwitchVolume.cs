/*
 * Trigger that, when a collider whose parent carries a Player enters, passes that player to the
 * pushable sphere so the sphere takes the camera.
 */
using UnityEngine;

public class TargetCameraSwitchVolume : ATriggerVolume {

    [SerializeField]
    private PushableSphere pushSphere;

    protected override void TriggerEntered(Collider _collider) {
        if (_collider.transform.parent != null)
        {
            Player _player = _collider.transform.parent.GetComponent<Player>();
            if (_player != null)
            {
                pushSphere.SwitchCamera(_player);
            }
        }
    }
}
