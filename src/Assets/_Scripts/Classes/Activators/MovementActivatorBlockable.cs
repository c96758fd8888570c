/*
 * A moving platform that a loose physics block can jam. While the block is wedged beneath it,
 * movement pauses. After reaching the end of travel, the platform waits activeTime seconds and
 * then reverts. On the way back it kills the player if both the player and the block are under it.
 * When it returns to the start, it deactivates and re-arms buttonToRestore. The platform's own x
 * extent, captured at Activate, decides whether the block overlaps enough to jam it.
 */
using UnityEngine;

public class MovementActivatorBlockable : MovementActivator
{
    [SerializeField]
    float activeTime = 5;        

    /// <summary>
    /// Seconds spent at the end of travel; compared with activeTime to start the return.
    /// </summary>
    float activityTimer;

    [SerializeField]
    Transform blockableObject;
    Vector3 baseBlockPosition;
    Quaternion baseBlockRotation;

    [SerializeField]
    InterpolatedMover[] objectsToInterpolate;

    [SerializeField]
    ForceButton buttonToRestore;

    [SerializeField]
    float platformRadius = 3;

    bool isBlocked;
    Player player;

    /// <summary>
    /// The platform collider's minimum and maximum x, captured on each Activate.
    /// </summary>
    protected float thisLeftX;
    protected float thisRightX;

    [SerializeField]
    AudioClip goUpClip;
    [SerializeField]
    AudioClip goDownClip;
    
    protected override void Initialize()
    {        
        base.Initialize();
        baseBlockPosition = blockableObject.transform.position;
        baseBlockRotation = blockableObject.transform.rotation;
    }

    protected override void Update()
    {
        // While blocked, timer and the interpolated movers keep their current values, so
        // everything stays frozen in place.
        if (!isBlocked)
        {
            base.Update();
            for (int i = 0; i < objectsToInterpolate.Length; i++)
            {
                objectsToInterpolate[i].InterpolatedValue = timer;
            }
        }

        if (isBlocked)
        {
            // Despite the names, newLeftX is the block's right edge and newRightX is its left
            // edge.
            float newLeftX = blockableObject.collider.bounds.max.x;
            float newRightX = blockableObject.collider.bounds.min.x;

            // With the platform spanning x 0 to 4, a block whose right edge is below 0.6, or whose
            // left edge is above 3.4, has slid out, which frees the platform.
            if (newLeftX < thisLeftX + 0.6f)
            {
                setIsBlocked(false);
            }
            if (newRightX > thisRightX - 0.6f)
            {
                setIsBlocked(false);
            }

            return;
        }

        if (timer >= 1)
        {            
            activityTimer += Time.deltaTime;
        }
        else if (timer >= 0 && !audio.isPlaying)
        {            
			audio.clip = goUpClip;
            audio.Play();
        }

        // With the default activeTime of 5, the down clip plays after five seconds at the end of
        // travel, and Revert sends the platform back unless isOneWay is set.
        if (activityTimer > activeTime)
        {
            activityTimer = 0;
            
            if (!audio.isPlaying)
            {                
				audio.clip = goDownClip;
                audio.Play();
            }

            Revert();
        }

        // OnTriggerEnter records player only while moving back, so the crush check applies only on
        // the return.
        if (!forward)
        {
            if (player != null)
            {
                if (Mathf.Abs(transform.position.x - player.transform.position.x) < platformRadius)
                {
                    // A kill needs the player and the block both within platformRadius
                    // horizontally and below the platform, during the last fifth of the return
                    // (timer under 0.2).
                    if (transform.position.y > player.transform.position.y && timer < 0.2f)
                    {

                        if (Mathf.Abs(transform.position.x - blockableObject.transform.position.x) < platformRadius)
                        {
                            if (transform.position.y > blockableObject.transform.position.y && timer < 0.2f)
                            {
                                setIsBlocked(false);
                                player.Die(player.BaseTransform.position - baseTransform.position, 3f);
                            }
                        }
                    }
                }
            }

            // Back at the start, the platform stops, clears its wait time, and resets and
            // re-activates the linked button so it can be pressed again.
            if (timer <= 0)
            {                
                Deactivate();
                activityTimer = 0;
                buttonToRestore.Restore();
                buttonToRestore.Activate();
            }
        }
    }

    public override void Activate()
    {
        
        // Bounds are read before base.Activate starts the motion.
        thisLeftX = collider.bounds.min.x;
        thisRightX = collider.bounds.max.x;

        base.Activate();
        blockableObject.rigidbody.isKinematic = false; //fall on its own
    }

    public override void Deactivate()
    {        
        base.Deactivate();
        for (int i = 0; i < objectsToInterpolate.Length; i++)
        {
            objectsToInterpolate[i].InterpolatedValue = 0;
        }

        blockableObject.rigidbody.velocity = Vector3.zero;
        blockableObject.rigidbody.angularVelocity = Vector3.zero;
    }

    void OnTriggerEnter(Collider _trigger)
    {
        // The Player component is looked up on the collider's parent, and a null parent skips
        // straight to the block check.
        if (_trigger.transform.parent != null)
        {
            Player playerFromCollider = _trigger.transform.parent.GetComponent<Player>();

            if (playerFromCollider != null && !forward)
            {
                player = playerFromCollider;
                return;
            }
        }

        if (_trigger.transform == blockableObject) //block fun the way
        {            
            float newLeftX = blockableObject.collider.bounds.max.x;
            float newRightX = blockableObject.collider.bounds.min.x;
            float newBottomY = blockableObject.collider.bounds.min.y;

            // The block jams the platform only if it is clear of the 0.6 margins at both x edges,
            // the same margins Update uses, and its position lies below the platform's.
            if (newLeftX < thisLeftX + 0.6f)
            {
                return;
            }
            if (newRightX > thisRightX - 0.6f)
            {
                return;
            }

            if (transform.position.y <= blockableObject.position.y)
            {
                return;
            }

            setIsBlocked(true);
        }
    }

    void OnTriggerExit(Collider _trigger)
    {
        if (_trigger.transform == blockableObject && isBlocked)
        {
            setIsBlocked(false);
        }
    }

    public override void Restore()
    {
        base.Restore();        
     
        for (int i = 0; i < objectsToInterpolate.Length; i++)
        {            
            objectsToInterpolate[i].InterpolatedValue = 0;
        }

        timer = 0;
        activityTimer = 0;
        setIsBlocked(false);
        forward = true;

        // Puts the block back to the world position and rotation saved in Initialize.
        blockableObject.transform.position = baseBlockPosition;
        blockableObject.transform.rotation = baseBlockRotation;

    }

	/// <summary>
	/// When blocked, the block's rigidbody is frozen completely. When unblocked, it may move in x
	/// and y and turn about z.
	/// </summary>
	protected void setIsBlocked(bool value)
	{
		isBlocked = value;
		if (value)
		{
			blockableObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		}
		else
		{
			blockableObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
		}
	}
}
