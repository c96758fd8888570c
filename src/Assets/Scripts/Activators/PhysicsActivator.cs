/*
 * Keeps a rigidbody frozen (kinematic, no gravity) until activated, then launches it with
 * initialImpulse under gravity until its speed drops below sleepVelocity, when LateUpdate freezes
 * it again. The component's enabled flag marks the moving state: it gates LateUpdate and turns
 * repeated Activate calls into no-ops. An optional death volume's collider is a trigger only while
 * the body moves. Restore freezes the body and returns it to its start position.
 */
using UnityEngine;

/// <summary>
/// Physics activator.
/// </summary>
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class PhysicsActivator : Activator {


    [SerializeField]
    private Vector2 initialImpulse;

    [SerializeField]
    private float sleepVelocity = 0.1f;

    [SerializeField]
    private DeathVolume deathVolume;

    private Vector3 startPosition;

    protected override void Initialize()
    {
        base.Initialize();
        if (deathVolume!=null)
        {
            deathVolume.BaseCollider.isTrigger = false;
        }
        baseRigidbody.isKinematic = true;
        baseRigidbody.useGravity = false;
        startPosition = baseTransform.position;
        enabled = false;
    }

    void LateUpdate()
    {
        if (baseRigidbody.velocity.magnitude < sleepVelocity)
            {
                Deactivate();
            }
    }

    public override void Activate()
    {
        if (enabled)
            return;

        base.Activate();

        baseRigidbody.isKinematic = false;
        baseRigidbody.useGravity = true;
        baseRigidbody.WakeUp();
        // Adds sleepVelocity along the impulse direction so the starting speed clears the sleep
        // threshold; e.g. impulse (3,4) with 0.1 gives (3.06,4.08), speed 5.1. A zero impulse
        // normalizes to zero, so the body starts at rest.
        baseRigidbody.velocity = initialImpulse + initialImpulse.normalized * sleepVelocity;
        if (deathVolume!=null)
        {
            deathVolume.BaseCollider.isTrigger = true;
        }
        enabled = true;
    }

    public override void UnableToActivate()
    {
    }

    public override void Deactivate()
    {
        base.Deactivate();
        enabled = false;
        if (deathVolume!=null)
        {
            deathVolume.BaseCollider.isTrigger = false;
        }
        baseRigidbody.isKinematic = false;
        baseRigidbody.velocity = Vector3.zero;
        baseRigidbody.angularVelocity = Vector3.zero;
        baseRigidbody.isKinematic = true;
        baseRigidbody.useGravity = false;
        baseRigidbody.Sleep();
    }

    public override void Revert()
    {
    }

    public override void Restore()
    {
        base.Restore();
        Deactivate();
        baseTransform.position = startPosition;
    }
}
