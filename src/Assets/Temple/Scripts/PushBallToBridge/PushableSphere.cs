/*
 * Moves a physics ball along a chain of PushableSphereNode waypoints once activated, and pans the
 * player's camera onto it and back. Start snaps the ball to firstNode and keeps it kinematic;
 * Activate makes it physical, and FixedUpdate then tracks which node it is at, turns it toward the
 * next node, caps its speed and snaps it back if it rolls behind the start. SwitchCamera, called
 * from a trigger volume, hands the camera to the ball and holds the player still. Deactivate ends
 * the run until Restore, returning the camera and freeing the player.
 */
using UnityEngine;
using System.Collections;

public class PushableSphere : ATriggerVolume, IRestoreable
{
    [SerializeField]
    private PushableSphereNode firstNode;
    private PushableSphereNode secondNode;
    private PushableSphereNode currentNode;
    private PushableSphereNode nextNode;
    private PushableSphereNode previousNode;
    /// <summary>
    /// Pose captured in Start after snapping to firstNode; MoveToBegining and Restore return the
    /// ball to it.
    /// </summary>
    private Vector3 basePosition;
    private Quaternion baseRotation;

    private float currentDistance;

    /// <summary>
    /// Vector from firstNode to its next node; its length is the first segment's length, used by
    /// the roll-back check in FixedUpdate.
    /// </summary>
    private Vector3 firstDirection = Vector3.zero;

    private bool isActive = false;
    private Player player;
    /// <summary>
    /// Set by Deactivate and cleared only by Restore; while set, Activate and SwitchCamera do
    /// nothing.
    /// </summary>
    private bool finished = false;

    [SerializeField]
    private float maxVelocity = 0.2f;

    void Start()
    {
        // Previous links are filled in by PushableSphereNode.Awake, which Unity runs before any
        // Start, so GetNeighbourNodes can already see them here.
        baseTransform.position = firstNode.transform.position;
        basePosition = baseTransform.position;
        baseRotation = baseTransform.rotation;

        // Kinematic, and so not moved by pushes, until Activate.
        baseRigidbody.isKinematic = true;
        
        currentNode = firstNode;
        secondNode = firstNode.GetNext();
        firstDirection = secondNode.transform.position - firstNode.transform.position;
        GetNeighbourNodes();
    }

    void FixedUpdate()
    {
        if (!isActive)
        {
            return;
        }

        Vector3 pos = secondNode.transform.position - baseTransform.position;
        float dot = Vector3.Dot(firstDirection, pos);
        // The ball is behind the start when it lies on the same side of secondNode as firstNode
        // and farther from secondNode than firstNode is. With nodes at x=0 and x=4, a ball at x=-1
        // gives pos (5,0,0), dot 20 > 0 and 5 > 4, so it is reset; a ball at x=2 gives 2 < 4 and
        // stays.
        if (dot > 0 && firstDirection.magnitude < pos.magnitude)
        {
            // Only the position is reset; the velocity is kept.
            baseTransform.position = basePosition;
            currentNode = firstNode;
            GetNeighbourNodes();
        }

        Vector3 nextNodeDistance = nextNode.transform.position - baseTransform.position;
        // Coming within 0.5 units of a neighbour counts as reaching it; next is checked first, so
        // if both are that close the ball advances. At the last node nextNode equals currentNode,
        // so this keeps reselecting the same node.
        if (nextNodeDistance.magnitude < 0.5f) {
            MoveToNextNode();
        } else if ((previousNode.transform.position - baseTransform.position).magnitude < 0.5f) {
            MoveToPreviousNode();
        }

        Vector3 direction = nextNode.transform.position - currentNode.transform.position;
        // The direction is zero at chain ends, where the neighbour falls back to the current node,
        // and LookRotation is skipped then.
        if (direction != Vector3.zero) {
            // Moves a fraction of 2 * fixedDeltaTime of the way each step, so the turn eases in
            // over several steps.
            baseTransform.rotation = Quaternion.Lerp(baseTransform.rotation, Quaternion.LookRotation(direction), 2 * Time.fixedDeltaTime);
        }
        // Rescales the velocity and keeps its direction: with maxVelocity 0.2, a speed of 0.5
        // becomes 0.2.
        if (baseRigidbody.velocity.magnitude > maxVelocity) {
            baseRigidbody.velocity = baseRigidbody.velocity.normalized * maxVelocity;
        }
    }

    private void MoveToPreviousNode() {
        currentNode = previousNode;
        GetNeighbourNodes();
    }
    private void MoveToNextNode() {
        currentNode = nextNode;
        GetNeighbourNodes();
    }


    /// <summary>
    /// Unlike Restore, this leaves the body non-kinematic so the ball can be pushed again from the
    /// start.
    /// </summary>
    public void MoveToBegining()
    {
        baseTransform.position = basePosition;
        baseTransform.rotation = baseRotation;
        baseRigidbody.isKinematic = false;
        baseRigidbody.velocity = Vector3.zero;
        baseRigidbody.angularVelocity = Vector3.zero;

        currentNode = firstNode;
        GetNeighbourNodes();
    }

    /// <summary>
    /// At either end of the chain the missing neighbour is replaced by currentNode itself, so
    /// neither link is null afterwards as long as currentNode is set.
    /// </summary>
    private void GetNeighbourNodes()
    {
        previousNode = currentNode.GetPrevious();
        nextNode = currentNode.GetNext();

        if (previousNode == null)
        {
            previousNode = currentNode;
        }

        if (nextNode == null)
        {
            nextNode = currentNode;
        }

        currentDistance = (currentNode.transform.position - nextNode.transform.position).magnitude;
    }

    public void SwitchCamera(Player _player)
    {
        if (finished)
        {
            return;
        }

        player = _player;

		// The pan starts at follow rate 1; TransferCamera raises it to 10 only when the target is
		// not the ball.
		player.MainCamera.Properties.FollowRate = 1.0f;

        StartCoroutine(TransferCamera(baseTransform));
        player.StopMovement();
        player.ConstrainMovement(0);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        finished = true;
        isActive = false;

        if (player != null)
        {
            StartCoroutine(TransferCamera(player.BaseTransform));
            player.FreeMovement();
        }

        // Velocities are zeroed while the body is non-kinematic and then it is frozen; disabling
        // the collider stops this volume firing again.
        baseRigidbody.isKinematic = false;
        baseRigidbody.velocity = Vector3.zero;
        baseRigidbody.angularVelocity = Vector3.zero;
        baseRigidbody.isKinematic = true;
        collider.enabled = false;
    }

    /// <summary>
    /// Pans the camera in x and y only, keeping its z, over about one second, with the camera
    /// component disabled so its own following does not fight the pan; afterwards the camera
    /// follows _targetTransform. It reads the player field, so that must be set first.
    /// </summary>
    private IEnumerator TransferCamera(Transform _targetTransform)
    {        
        Vector3 _targetPosition = new Vector3(_targetTransform.position.x, _targetTransform.position.y, player.MainCamera.BaseTransform.position.z);
        Vector3 _startPosition = player.MainCamera.BaseTransform.position;

        player.MainCamera.enabled = false;

        float timer = 0;
        while (timer <= 1.0f)
        {
            player.MainCamera.BaseTransform.position = Vector3.Lerp(_startPosition, _targetPosition, Ease.EaseInOut(timer));
            timer += Time.deltaTime;
            yield return null;
        }

        player.MainCamera.enabled = true;
        player.MainCamera.Target = _targetTransform;
        if (_targetTransform != baseTransform)
        {
            player.MainCamera.Properties.FollowRate = 10.0f;
        }		
    }

    public override void Activate() {
        if (isActive || finished)
        {
            return;
        }
        
        base.Activate();
        
        isActive = true;
        
        baseRigidbody.isKinematic = false;
    }

    public override void Restore()
    {
        base.Restore();

        // An active, unfinished run still has the camera on the ball, so the camera is pointed
        // back at the player before the reference is dropped.
        if (isActive && !finished && player != null)
        {
            player.MainCamera.Target = player.BaseTransform;
            player = null;
        }

        finished = false;
        isActive = false;
        collider.enabled = true;

        baseRigidbody.isKinematic = false;
        baseRigidbody.velocity = Vector3.zero;
        baseRigidbody.angularVelocity = Vector3.zero;
        baseRigidbody.isKinematic = true;
        baseTransform.position = basePosition;
        baseTransform.rotation = baseRotation;

        currentNode = firstNode;
        GetNeighbourNodes();
    }
}
