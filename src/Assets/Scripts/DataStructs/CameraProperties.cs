/*
 * A serializable camera setting: the rate at which FollowCamera closes on its target, 10 by
 * default.
 */
using UnityEngine;

[System.Serializable]
public class CameraProperties {


	public float FollowRate = 10f;
			
}
