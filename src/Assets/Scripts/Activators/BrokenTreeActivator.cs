/*
 * Enables every listed mesh collider on activation and disables them on deactivation, running the
 * base step first on activation and last on deactivation; Restore, Revert and UnableToActivate do
 * nothing.
 */
using UnityEngine;

public class BrokenTreeActivator : Activator
{
    [SerializeField]
    private MeshCollider[] TreeColliders;

    public override void Activate()
    {
        base.Activate();
        foreach( MeshCollider collider in TreeColliders )
        {
            collider.enabled = true;
        }
    }

    public override void Deactivate()
    {
        foreach( MeshCollider collider in TreeColliders )
        {
            collider.enabled = false;
        }
        base.Deactivate();
    }

    public override void Restore()
    {
    }

    public override void UnableToActivate()
    {
    }

    public override void Revert()
    {
    }
}
