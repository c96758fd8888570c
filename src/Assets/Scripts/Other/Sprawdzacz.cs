using UnityEngine;

public class Sprawdzacz : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	// A missing "installed" key reads as 0, so it logs the second message.
	if(PlayerPrefs.GetInt("installed")>0){
		Debug.Log ("SYF!");
	}else{
		Debug.Log ("EHH!");
	}
	}
}
