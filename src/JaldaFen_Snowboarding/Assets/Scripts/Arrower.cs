/*
 * Moves an arrow transform back and forth along a straight path across a box collider, either
 * horizontally through the box's vertical middle or vertically through its horizontal centre.
 * Start works out the two endpoints and the path length once, from the box bounds. Activate starts
 * the motion by enabling the component and recording the start time. From then on Update places
 * the arrow by elapsed time and jumps it back to the start whenever it passes the end. Deactivate
 * hides the arrow.
 */
using UnityEngine;
using System;

[Serializable]
public class Arrower : Activator, IRestoreable{

	[SerializeField]
	private Transform arrow;
	[SerializeField]
	private BoxCollider rangeBox;
	[SerializeField]
	private float speed;
	[SerializeField]
	private bool isHorizontal;
	[SerializeField]
	private bool isFromBottom = true;

	/// <summary>
	/// Bottom and top points share the box's centre X and are used for the vertical path; min and
	/// max points share the box's middle Y and are used for the horizontal path.
	/// </summary>
	protected float posBottomX;
	protected float posBottomY;
	protected float posTopX;
	protected float posTopY;

	protected float posMinX;
	protected float posMinY;
	protected float posMaxX;
	protected float posMaxY;


	protected float startTime;
	private float journeyLength;

	protected Vector3 startV3;
	protected Vector3 endV3;

	/// <summary>
	/// The path also runs from the box's min Z to its max Z, so the arrow moves in depth as well as
	/// across the box.
	/// </summary>
	private void Start(){

		posBottomY = rangeBox.bounds.min.y;
		posTopY = rangeBox.bounds.max.y; 

		posBottomX = rangeBox.bounds.min.x + (rangeBox.bounds.max.x - rangeBox.bounds.min.x)/2;
		posTopX = rangeBox.bounds.min.x + (rangeBox.bounds.max.x - rangeBox.bounds.min.x)/2;

		posMinX = rangeBox.bounds.min.x; 
		posMinY = rangeBox.bounds.min.y + (rangeBox.bounds.max.y - rangeBox.bounds.min.y) / 2;
		posMaxX = rangeBox.bounds.max.x; 
		posMaxY = posMinY;

		// isFromBottom picks the direction: from min to max X when horizontal, from bottom to top
		// when vertical; false reverses it.
		if (isHorizontal){
			if(isFromBottom){
				startV3 = new Vector3(posMinX,posMinY, rangeBox.bounds.min.z);
				endV3 = new Vector3(posMaxX,posMaxY, rangeBox.bounds.max.z);
			}else{
				startV3 =  new Vector3(posMaxX,posMaxY, rangeBox.bounds.min.z);
				endV3 = new Vector3(posMinX,posMinY, rangeBox.bounds.max.z);
			}
		}else{
			if(isFromBottom){
				startV3 = new Vector3(posBottomX,posBottomY, rangeBox.bounds.min.z);
				endV3 = new Vector3(posTopX,posTopY, rangeBox.bounds.max.z);
			}else{
				endV3 = new Vector3(posBottomX,posBottomY, rangeBox.bounds.min.z);
				startV3 =  new Vector3(posTopX,posTopY, rangeBox.bounds.max.z);
			}
		}


		journeyLength = Vector3.Distance(startV3, endV3);
	
	}

	/// <summary>
	/// Repeat calls while already enabled are ignored, so the start time is not reset mid-journey.
	/// </summary>
	public override void Activate(){
		if(enabled){
			return;	
		}

		enabled = true;
		startTime = Time.time;

		base.Activate();
	} 	

	public override void Deactivate(){
		Debug.Log("ZZZZZZZ");
		base.Deactivate();
		arrow.gameObject.SetActive(false);
	}

	public override void UnableToActivate(){

	}

	public override void Revert(){
		Debug.Log("XXXXX");
	}

	private void Update(){

		// Fraction of the path covered. For example, with speed 2 and length 4, after 1 s it is
		// 0.5. After 2.1 s it is above 1, so the timer restarts and the arrow snaps back to
		// startV3.
		var distCovered = (Time.time - startTime) * speed;
		var fracJourney = distCovered / journeyLength;

		if(fracJourney > 1){
			startTime = Time.time;
			distCovered = (Time.time - startTime) * speed;
			fracJourney = distCovered / journeyLength; 
		}

		arrow.transform.position = Vector3.Lerp(startV3, endV3, fracJourney);
	}
	
}
