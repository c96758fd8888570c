/*
 * Base for buttons that ease a moveable part between its rest position and rest plus
 * switchedOffset. Subclasses set targetTimer, and Update moves switchTimeState toward it at five
 * units per second and positions the part by lerp. When the state reaches 1 while the player holds
 * nothing, the button fires once, activating and deactivating its listed activators;
 * canBeDeactivated re-arms it once the state falls below 0.1. Restore resets the state and
 * restores the toRestore activators.
 */
using UnityEngine;

/// <summary>
/// Button.
/// </summary>
public abstract class AButton : ATriggerVolume,IRestoreable {

    [SerializeField]
    protected Vector3 switchedOffset = new Vector3(0, -0.2f, 0);

    [SerializeField]
    private AudioClip buttonActivationSound;

    ////////// ACTIVATORS
    [SerializeField]
    protected Activator[] toActivate;
    [SerializeField]
    protected Activator[] toDeactivate;
    [SerializeField]
    protected Activator[] toRestore;

    public bool IsActivated{
        get {
            return wasActivated;
        }
    }
    
    protected bool wasActivated = false;

    protected Vector3 basePosition;
    private Vector3 finalPosition;
    [SerializeField]
    private Transform moveableTransform;

    [SerializeField]
    protected bool canBeDeactivated = false;

    protected float targetTimer = 0;
    protected float switchTimeState = 0;
    
    // Update is called once per frame
    protected virtual void Update () 
    {
        if (targetTimer > switchTimeState){
            switchTimeState += Time.deltaTime*5;
        }else if (targetTimer < switchTimeState){
            switchTimeState -= Time.deltaTime*5;
        }
        // Clamping to targetTimer stops upward overshoot and also snaps the state down at once
        // when the target drops, so setting the target to 0 resets the state to 0 on the same
        // frame.
        switchTimeState = Mathf.Clamp(switchTimeState, 0, targetTimer);
        moveableTransform.localPosition = Vector3.Lerp(basePosition,finalPosition, switchTimeState);
        
        if (switchTimeState >= 1  && !wasActivated  && !PickupController.instance.havePickable) {
            ButtonActivated();
        }
        else if (switchTimeState < 0.1f && canBeDeactivated && wasActivated){
            wasActivated = false;
        }
    }

    protected override void Initialize(){
        basePosition = moveableTransform.localPosition;
        finalPosition = basePosition + switchedOffset;
    }

    protected override void Start()
    {
        base.Start();
        RestoreManager.Instance.AddComponent(this);
        // Starts disabled, so Update, and with it any firing, does nothing until something enables
        // the button.
        enabled = false;
    }
    
    protected void ButtonActivated(){
        if (buttonActivationSound != null){
            gameObject.PlaySound(buttonActivationSound);
        }
        wasActivated = true;
        for (int i=0; i<toActivate.Length; i++){
            toActivate[i].Activate();
        }
        for (int i=0; i<toDeactivate.Length; i++){
            toDeactivate[i].Deactivate();
        }
    }

    public override void UnableToActivate(){
        for (int i=0; i<toActivate.Length; i++){
            toActivate[i].UnableToActivate();
        }
    }

    public override void Restore()
    {
        base.Restore();

        switchTimeState = 0;
        wasActivated = false;
        targetTimer = 0;
        moveableTransform.localPosition = basePosition;
        if (toRestore!=null)
        for (int i=0; i<toRestore.Length; i++)
        {
            if (toRestore[i]!=null)
                toRestore[i].Restore();
        }
    }
}
