/*
 * Waypoint in a chain that a PushableSphere follows; each node's next link is set in the editor,
 * and Awake fills in the next node's previous link, so the chain can be walked both ways at
 * runtime.
 */
using UnityEngine;

public class PushableSphereNode : MonoBehaviour
{
    [SerializeField]
    private PushableSphereNode nextNode;
	private PushableSphereNode previousNode;

    public PushableSphereNode GetNext() {
        return nextNode;
    }
    
    public PushableSphereNode GetPrevious() {
        return previousNode;
    }

    void Awake()
    {
        if (renderer != null)
        {
            renderer.enabled = false;
        }

        if (nextNode != null) {
            nextNode.SetPreviousNode(this);
        }
    }

    private void SetPreviousNode(PushableSphereNode _node) {
        previousNode = _node;
    }
}
