using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class nextLevel : MonoBehaviour {

	AudioSource doorSound;
	public string nextScene;

	void Start () {
		doorSound = GetComponent<AudioSource> ();
	}
	
	void Update () {

	}

	//if the player lands: 
	//play noise
	//wait for noise to stop
	//load next scene
	void OnTriggerEnter(Collider other){
		if (other.tag == "Player") {
			StartCoroutine(playSoundThenLoad());
		}
	}

	IEnumerator playSoundThenLoad() {
		doorSound.Play ();
		// Waiting the full clip length lets the door sound finish before the scene unloads.
		yield return new WaitForSeconds (doorSound.clip.length);
		SceneManager.LoadScene (nextScene);
	}
}
