using UnityEngine;

public class LabelStyle : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Fetched anew every frame; the result is local and not stored.
		UILabel label = GetComponent<UILabel>();
	}
}
