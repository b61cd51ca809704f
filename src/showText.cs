using UnityEngine;

public class showText : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Hidden until the player is inside the trigger. OnTriggerStay re-enables it each physics
		// step.
		GetComponent<MeshRenderer> ().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerStay (Collider other) {
		if (other.tag == "Player") {
			GetComponent<MeshRenderer>().enabled = true;
		}
	}

	void OnTriggerExit (Collider other){
		if (other.tag == "Player") {
			GetComponent<MeshRenderer>().enabled = false;
		}
	}
}
