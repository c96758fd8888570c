/*
 * Moves the object between its starting local position and toPosition. timer holds progress from 0
 * to 1: it rises while moving forward and falls while reverting, and is eased before the lerp. An
 * optional kill collider acts as a trigger while moving and becomes solid once motion stops at
 * either end. Start registers the component with RestoreManager so a restart can put it back.
 */
using UnityEngine;

public class MovementActivator : Activator, IRestoreable
{
    Vector3 fromPosition;
    [SerializeField]
    Vector3 toPosition;

    [SerializeField]
    float moveTime;
    /// <summary>
    /// Progress along the path. With moveTime 2, each second adds 0.5, so the full travel takes two
    /// seconds.
    /// </summary>
    protected float timer;

    [SerializeField]
    EaseType easingType;

    Easer easer;


    [SerializeField]
    Collider killCollider;

    [SerializeField]
    [Tooltip("Offset from where to start in %")]
    [Range(0, 1)]
    float startOffset;

    [SerializeField]
    protected bool isOneWay;

    protected bool forward = true;



    protected override void Initialize()
    {
		Debug.Log("Movement activator: " + gameObject.name);
        base.Initialize();
        fromPosition = baseTransform.localPosition;
        // The component is disabled so Update does not move the object before Activate.
        enabled = false;

        if (killCollider != null)
        {
            killCollider.isTrigger = false;
        }

        easer = Ease.FromType(easingType);
    }

    protected virtual void Update()
    {        
        if (forward && timer < 1)
        {
            timer += Time.deltaTime / moveTime;
        }
        else
            if (!forward && timer > 0)
            {
                timer -= Time.deltaTime / moveTime;
            }
            else
            {
                // Motion has reached either end, so the kill collider becomes solid again.
                if (killCollider != null && killCollider.isTrigger)
                {
                    killCollider.isTrigger = false;
                }
            }

        baseTransform.localPosition = Vector3.Lerp(fromPosition, toPosition, easer(timer));
    }

    void Start()
    {
        // Registering lets RestoreManager.RestoreObjects, which runs on a level restart, reset
        // this object.
        RestoreManager.Instance.AddComponent(this);
    }

    public override void Activate()
    {
        // If the object is already running, it only turns forward again. The sound plays only if
        // the object had fully returned to the start.
        if (enabled)
        {
            if (!forward && timer <= 0)
                base.Activate();
			forward = true;
            return;
        }

        base.Activate();

        if (killCollider != null)
        {
            killCollider.isTrigger = true;
        }

        enabled = true;
        forward = true;
        // Motion begins startOffset of the way along the path; for example, 0.25 starts a quarter
        // of the way through.
        timer = startOffset;
    }

    public override void UnableToActivate()
    {
    }

    public override void Deactivate()
    {        
        base.Deactivate();
        enabled = false;

        if (killCollider != null)
        {
            killCollider.isTrigger = false;
        }
    }

    public override void Revert()
    {
        if (!isOneWay)
        {
            forward = false;
        }
    }

    public override void Restore()
    {
		Debug.Log("RESTORE");
        base.Restore();
        baseTransform.localPosition = fromPosition;
        timer = startOffset;
        enabled = false;

        forward = true;

        if (killCollider != null)
        {
            killCollider.isTrigger = false;
        }
    }
}
