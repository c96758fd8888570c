/*
 * Drives the ParticleSystem on the same GameObject: activation turns emission on and plays it, and
 * deactivation stops it and turns emission off. Initialize leaves it deactivated, and Restore
 * returns it to that state after the base restore.
 */
using UnityEngine;

/// <summary>
/// Particles activator.
/// </summary>
public class ParticlesActivator : Activator {

    private ParticleSystem particlesSystem;

    protected override void Initialize(){
        base.Initialize();
        particlesSystem = GetComponent<ParticleSystem> ();
        Deactivate();
    }

    public override void Activate(){
        base.Activate();
        particlesSystem.enableEmission = true;
        particlesSystem.Play();
    }

    public override void UnableToActivate(){}
    
    public override void Revert(){}
    
    public override void Deactivate(){
        base.Deactivate();
        particlesSystem.Stop ();
        particlesSystem.enableEmission = false;
    }

    public override void Restore(){
        base.Restore();
        Deactivate();
    }
}
