/*
 * Toggles the referenced RadialWindSource's close-to-enemy flag, setting it true on activation and
 * false on deactivation. Initialize leaves it deactivated, while Restore only runs the base
 * restore and leaves the flag unchanged.
 */
using UnityEngine;

/// <summary>
/// Slow control activator.
/// </summary>
public class SlowControlActivator : Activator {

    [SerializeField]
    private RadialWindSource radialWindSourceComp;

    protected override void Initialize(){
        base.Initialize();
        Deactivate();
    }

    public override void Activate(){
        base.Activate();
        radialWindSourceComp.setIsCloseToEnemy( true );
    }

    public override void UnableToActivate(){}
    
    public override void Revert(){}
    
    public override void Deactivate(){
        radialWindSourceComp.setIsCloseToEnemy( false );
        base.Deactivate();

    }

    public override void Restore(){
        base.Restore();
    }
}
