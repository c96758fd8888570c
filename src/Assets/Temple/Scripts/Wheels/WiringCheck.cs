/*
 * Keeps the wheel lever disabled until every listed PositionWheel reports IsActive. Activate and
 * Deactivate toggle the component, and with it Update, which enables the lever once when all
 * wheels pass; Initialize and Restore disable the lever again.
 */
using UnityEngine;

public class WiringCheck : Activator, IRestoreable
{
    [SerializeField] private PositionWheel[] wheelsToCheck;
    [SerializeField] private WheelLever wheelLever;

    private bool isActive = false;

    private void Update()
    {
        if (!isActive)
        {
            // An empty list passes at once, so the lever is enabled on the first Update.
            for (int i = 0; i < wheelsToCheck.Length; i++)
            {
                if (!wheelsToCheck[i].IsActive)
                {
                    return;
                }
            }
            
            isActive = true;
            wheelLever.WheelEnabled = true;
        }
    }
	
    protected override void Initialize()
    {
        base.Initialize();
        
        wheelLever.WheelEnabled = false;
        isActive = false;
    }

    public override void Deactivate()
    {
        base.Deactivate();

        enabled = false;
    }

    public override void Activate()
    {
        base.Activate();

        enabled = true;
    }

    private void Start()
    {
        RestoreManager.Instance.AddComponent(this);
    }
    
    public override void UnableToActivate()
	{		
	}
	
	public override void Revert()
	{	
	}
	
	public override void Restore()
	{
        base.Restore();
        // Clearing the flag lets Update run the check again after a restore.
        isActive = false;
        wheelLever.WheelEnabled = false;
	}
}
