using UnityEngine;

/// <summary>
/// Teleport activator.
/// </summary>
public class TeleportActivator : Activator {

    protected Player player;
    protected PickupController pickupController;
    private float timer=0;
    
    [SerializeField]
    private GameObject destination;
    [SerializeField]
    private GameObject source;

    protected override void Initialize(){
        // Both are looked up once here, and Update assumes both exist.
        player = FindObjectOfType<Player>();
        pickupController = FindObjectOfType<PickupController>();
        base.Initialize();
        Deactivate ();
        // Disabled so Update does no polling until Activate is called.
        enabled = false;     
    }

    public override void Activate(){    
        enabled = true;
        base.Activate();
    }
	
    // Update is called once per frame
    public void Update () 
    {
        timer+=Time.deltaTime;
        // The distance check runs every 0.3 s rather than every frame.
        if(timer>=0.3f){
            timer=0;
            float distance=Vector3.Distance(transform.position, player.transform.position);     
            // Teleport only happens while the player is within 2.5 units and holding a pickable.
            if(distance<=2.5f && pickupController.HavePickable){
                Transform pickableTransform=pickupController.getPickableTransform();
                Transform base_platform = pickableTransform.parent;
                pickableTransform.gameObject.SetActive(false);//remove prolem with fallenwood - activator set inactive fallenwood - after that fallenwood was crunching.
                pickableTransform.parent=player.transform;//for what we are removing potion from player (bug after teleporting player go front)
                // Only x and y come from the destination, so the player keeps its own z.
                player.transform.position=new Vector3(destination.transform.position.x,destination.transform.position.y, player.transform.position.z);
                pickableTransform.gameObject.SetActive(true);
                pickableTransform.parent=base_platform;//for what we are removingg pickable from player (issue after setting player active)
                // Hiding the source ends further teleports through it.
                source.SetActive(false);
            }
        }
    }

    public override void UnableToActivate(){}
    
    public override void Revert(){}
    
    public override void Deactivate(){
        base.Deactivate();
    }

    public override void Restore(){
        base.Restore();
        Deactivate();
    }
}
