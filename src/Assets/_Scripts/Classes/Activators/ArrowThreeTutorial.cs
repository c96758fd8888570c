/*
 * Shows its game object when activated or reverted, and hides it on deactivation. Restore also
 * hides it, because it ends by calling Deactivate, so the base sound stop runs twice.
 */
using UnityEngine;
using System;

public class ArrowThreeTutorial : Activator
{
    bool isActivated;

    protected override void Initialize()
    {                
        base.Initialize();
    }

    public override void Activate()
    {
        base.Activate();
        gameObject.SetActive(true);
    }

    public override void UnableToActivate()
    {
    }

    public override void Revert()
    {
        isActivated = false;
        Activate();
    }

    public override void Deactivate()
    {        
        isActivated = false;
        base.Deactivate();
        gameObject.SetActive(false);
    }

    public override void Restore()
    {
        base.Restore();
        Deactivate();                   
    }
}
