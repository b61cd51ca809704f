using UnityEngine;
using UnityEngine.SceneManagement;

public class Gun : MonoBehaviour {

	public Transform bullet;
	public float bulletSpeed = 1000f;
	public Transform tip;

	private bool shotAvailable;
	private Transform clone;
	private Rigidbody rb;

	//new to deal with physics and update
	private bool input;

	void Start() {
		shotAvailable = true;
	}

	void Update () {
		//if last scene, no shooting
		//else read input
		if (SceneManager.GetActiveScene().name == "scene3") {
			input = false;
		} else if (Input.GetButtonDown("Fire1") && shotAvailable) {
			input = true;
		}
		//if true, make a shot and disable shooting
		if (input && shotAvailable) {
			// Shooting stays locked until a ShootAgain message arrives.
			shotAvailable = false;
			clone = Instantiate(bullet, tip.transform.position, tip.transform.rotation);
			GetComponent<AudioSource>().Play();
			rb = clone.GetComponent<Rigidbody> ();
		}
	}

	void FixedUpdate() {
		if (input) {
			//deal with input
			input = false;
			//add a force
			if (rb.velocity == Vector3.zero) {
				rb.AddForce (clone.transform.forward * bulletSpeed);
			}
		}
	}

	void ShootAgain() {
		shotAvailable = true;
	}
}
