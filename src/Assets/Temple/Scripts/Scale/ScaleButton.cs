/*
 * Tracks which pickable items rest inside this trigger, with a settle delay. Enter and exit events
 * queue an item with its new state and a timestamp; Update commits a queued change only after it
 * has gone unchanged for updateTimeFrequency seconds, then adds the item to ScaleItems or removes
 * it. Update also switches the drop volume's collider by the player's distance. Activate and
 * Deactivate toggle the component, and with it Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleButton : ATriggerVolume, IRestoreable
{

    [SerializeField]
    private DropVolume dropVolume;

    /// <summary>
    /// Items counted as on the scale; only Update changes this list, and only after the delay.
    /// </summary>
    private List<ScaleItem> scaleItems = new List<ScaleItem>();
    /// <summary>
    /// Pending changes; an item appears here at most once and holds only its latest state.
    /// </summary>
    private List<ScaleItem> scaleItemsProcessing = new List<ScaleItem>();

    [SerializeField] private Transform ballParent;
    private Player player;

    protected Transform previousParent;
    protected Transform itemLocked;

    public List<ScaleItem> ScaleItems
    {
        get { return scaleItems; }
    }


    protected float updateTimeFrequency = 0.4f;

    /// <summary>
    /// Each call re-stamps the item, so an item that keeps entering and leaving is not committed
    /// until it stays put.
    /// </summary>
    protected void updateItem(ScaleItem _scaleItem, bool state = false)
    {
        _scaleItem.state = state;
        _scaleItem.updateTime = Time.time;
        if (!scaleItemsProcessing.Contains(_scaleItem))
        {
            scaleItemsProcessing.Add(_scaleItem);
        }
    }

    private void lockInside(Transform item)
    {
        Debug.Log("LOCK INSIDE");
        // Colliders with Pickable must also carry ScaleItem, because updateItem uses the result
        // directly.
        ScaleItem scaleItem = item.GetComponent<ScaleItem>();
        updateItem(scaleItem, true);
    }

    private void unlockInside(Transform item)
    {
        Debug.Log("UNLOCK INSIDE");
        ScaleItem scaleItem = item.GetComponent<ScaleItem>();
        updateItem(scaleItem, false);
    }


    protected override void TriggerEntered(Collider _collider)
    {
        if (_collider.GetComponent<Pickable>() == null)
        {
            return;
        }

        lockInside(_collider.gameObject.transform);
    }

    protected override void TriggerExited(Collider _collider)
    {
        if (_collider.GetComponent<Pickable>() == null)
        {
            return;
        }

        unlockInside(_collider.gameObject.transform);
    }

    void Update()
    {
        if (scaleItemsProcessing.Count > 0)
        {
            // At most one item is committed per frame, since the break after Remove ends the loop.
            // An item entering at t=10.0 is committed on the first frame after t=10.4.
            foreach (ScaleItem scaleItem in scaleItemsProcessing)
            {
                if ((scaleItem.updateTime + updateTimeFrequency) < Time.time)
                {
                    if (scaleItem.state == true)
                    {
                        if (!scaleItems.Contains(scaleItem))
                        {
                            scaleItems.Add(scaleItem);
                            // After any change, the drop volume is switched off and any release in
                            // progress on the player's pickup controller is stopped.
                            dropVolume.collider.enabled = false;
                            player.pickupController.StopRelease();
                        }
                    }
                    else if (scaleItems.Contains(scaleItem))
                    {
                        scaleItems.Remove(scaleItem);
                        dropVolume.collider.enabled = false;
                        player.pickupController.StopRelease();
                    }
                    scaleItemsProcessing.Remove(scaleItem);
                    break;
                }
            }
        }

        float distance = (player.transform.position - dropVolume.transform.position).magnitude;
        // The drop volume comes back once the player is more than 3 units away, and is turned off
        // within 3 units only when the player holds nothing.
        if (!dropVolume.collider.enabled && distance > 3.0f)
        {
            dropVolume.collider.enabled = true;
        }
        else if (dropVolume.collider.enabled && distance <= 3.0f && !player.pickupController.HavePickable)
        {
            dropVolume.collider.enabled = false;
        }
    }
    
    public override void Activate()
    {
        base.Activate();
        enabled = true;
    }
    
    public override void Deactivate()
    {
        base.Deactivate();
        enabled = false;
    }
    
    protected override void Start()
    {
        RestoreManager.Instance.AddComponent(this);
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Holds the first Player found in the scene; Update reads it every frame.
        player = FindObjectOfType<Player>();
    }

    public override void Restore()
    {
        dropVolume.collider.enabled = true;
        enabled = false;
    }
}
