/*
 * Serializable data holding a maximum velocity value and a base 2D gravity vector pointing down.
 */
using UnityEngine;

[System.Serializable]
public class ControlsProperties {


	public float MaxVelocity = 10f;
	public Vector2 BaseGravity = new Vector2(0f, -1f);
			
}
