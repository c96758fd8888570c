/*
 * Turns the pointer's drag into wind. While mouse button 0 is held it records world points on z =
 * 0, each at least pointDistance apart. On release it moves the radial wind source along them at
 * speed units a second. The source is enabled only while it travels; Terminate stops it and clears
 * the path, and it also runs when a new press begins.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wind the player draws: the pointer's drag is recorded as a path in the world, then the radial wind
/// source is moved along it.
/// </summary>
public class WindPathController : MonoBehaviour
{
	private static WindPathController instance;

	#region Inspector Variables
	[SerializeField]
	private RadialWindSource windSource;

	[SerializeField]
	private float speed = 10;

	[SerializeField]
	private float pointDistance = 0.5f;
	#endregion

	#region Member Variables
	private List<Vector3> path = new List<Vector3>();
	private bool recording;
	private bool processing;
	#endregion

	#region Getters and Setters
	public static WindPathController Instance { get { return instance; } }
	public bool IsProcessing { get { return processing; } }
	#endregion

	#region Unity Methods
	void Awake() {
		instance = this;
		windSource.enabled = false;
	}

	void Update() {
		if (Input.GetMouseButton(0)) {
			if (!recording) {
				Terminate();
				recording = true;
			}
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			point.z = 0;
			if (path.Count == 0 || (point - path[path.Count - 1]).magnitude >= pointDistance) {
				path.Add(point);
			}
		} else if (recording) {
			recording = false;
			// A single point makes no path, so a tap is cleared without any wind.
			if (path.Count > 1) {
				processing = true;
				windSource.transform.position = path[0];
				windSource.enabled = true;
			} else {
				path.Clear();
			}
		}

		float step = speed * Time.deltaTime;
		// Distance left over after reaching a point carries on: at speed 10 and 0.1 seconds the
		// step is 1, which passes a point 0.4 away and goes 0.6 toward the next.
		while (processing && step > 0) {
			Vector3 toNext = path[0] - windSource.transform.position;
			if (toNext.magnitude > step) {
				windSource.transform.position += toNext.normalized * step;
				step = 0;
			} else {
				windSource.transform.position = path[0];
				step -= toNext.magnitude;
				path.RemoveAt(0);
				if (path.Count == 0) {
					Terminate();
				}
			}
		}
	}
	#endregion

	#region Public Methods
	public void Terminate() {
		processing = false;
		path.Clear();
		windSource.enabled = false;
	}
	#endregion
}
