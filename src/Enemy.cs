/*
 * Moves an enemy by one of three modes, but only while it overlaps a collider tagged Light:
 * FixedUpdate clears canMove and OnTriggerStay sets it again, so Update reads whether a light was
 * touched in the latest physics step. A Light trigger also records what Seeking follows and the
 * fixed point Navigating heads to. Touching the Player freezes time, switches cameras and shows
 * the game over text, after which Update waits for a restart key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public enum EnemyType { Patrolling, Seeking, Navigating };

public class Enemy : MonoBehaviour {
	public Transform player;
	public Transform[] waypoint;

	public float pauseDuration;
	public float patrolSpeed = 3f;
	public bool loop = true;
	public float dampingLook = 6f;

	public EnemyType type;
	public Text gameOverText;
	public Camera PatrolCamera;
	public Camera CaughtCamera;

	/// <summary>
	/// Player position copied when a light was entered, so later player movement does not change
	/// it.
	/// </summary>
	private Vector3 navTarget;
	/// <summary>
	/// Zero means the enemy is not pausing at a waypoint.
	/// </summary>
	private float curTime;
	private int currentWaypoint;
	private CharacterController character;

	private bool canMove;
	private bool playerInteraction;
	private bool spotlightActive;

	private Transform targetTransform;

	void Start() {
		canMove = false;
		transform.position = new Vector3 (transform.position.x, 1.5f, transform.position.z);
		character = gameObject.GetComponent<CharacterController> ();
		playerInteraction = false;
		// spotlightActive is still false here, so the spotlight starts hidden.
		transform.FindChild ("Spotlight").gameObject.SetActive (spotlightActive);
	}

	void FixedUpdate() {
		canMove = false;
	}

	void Update() {
		//When player dies in front of enemy, pressing R or the joystick button restarts
		//This only works since the time is stopped and only continues after the death game over message
		//This works by getting the currently active scene name and loading it
		if (Time.timeScale == 0) {
			// The check sits under timeScale zero, so restarting is only possible after the enemy
			// has caught the player.
			if (Input.GetKeyDown (KeyCode.R) || Input.GetKeyDown(KeyCode.Joystick1Button7)) {
				Time.timeScale = 1;
				SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
			}
		}



		if (type == EnemyType.Patrolling) {
			if (canMove && !playerInteraction) {
				if (currentWaypoint < waypoint.Length) {
					patrol ();
				} else {
					// With loop off, currentWaypoint stays at the array length and the enemy stops
					// for good.
					if (loop) {
						currentWaypoint = 0;
					}
				}
			}
		} else if (type == EnemyType.Seeking){
			if (targetTransform != null && canMove && !playerInteraction) {
				follow ();
			}
		}
		else{
			if (canMove && !playerInteraction){
				navigate();
			}
		}
	}

	void navigate(){
		Vector3 targetPos = navTarget;
		targetPos.y = transform.position.y;
		Vector3 vectorToTarget = targetPos - transform.position;

		// Within 0.5 units the enemy holds still rather than jittering around the target.
		if (vectorToTarget.magnitude > 0.5) {
			Quaternion rotation = Quaternion.LookRotation (targetPos - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * dampingLook);
			character.Move(vectorToTarget.normalized * patrolSpeed * Time.deltaTime);
		}
	}

	void follow(){
		Vector3 targetPos = targetTransform.position;
		targetPos.y = transform.position.y;
		Vector3 vectorToTarget = targetPos - transform.position;

		if (vectorToTarget.magnitude > 0.5) {
			Quaternion rotation = Quaternion.LookRotation (targetPos - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * dampingLook);
			character.Move(vectorToTarget.normalized * patrolSpeed * Time.deltaTime);
		}
	}

	void patrol() {
		Vector3 targetPosition = waypoint [currentWaypoint].position;
		targetPosition.y = transform.position.y;
		Vector3 vectorToTarget = targetPosition - transform.position;

		if (vectorToTarget.magnitude < 0.5) {
			// Example: with pauseDuration 2 and arrival at Time.time 10, curTime becomes 10 and
			// the index advances on the first frame at or after 12.
			if (curTime == 0) {
				curTime = Time.time;
			}

			if (Time.time - curTime >= pauseDuration) {
				currentWaypoint++;
				curTime = 0;
			}
		} else {
			Quaternion rotation = Quaternion.LookRotation (targetPosition - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * dampingLook);
			character.Move(vectorToTarget.normalized * patrolSpeed * Time.deltaTime);
		}


	}

	void OnTriggerStay(Collider other) {
		if (other.tag == "Light") {
			canMove = true;
		}
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "Player") {
			//Stun the player by stopping time since the player is timebased in movement
			//All other movements are time based too
			playerInteraction = true;
			spotlightActive = true;
			//Have the enemy face the player
			transform.LookAt (other.gameObject.transform);
			PatrolCamera.enabled = false;
			CaughtCamera.enabled = true;
			gameOverText.enabled = true;
			transform.FindChild ("Spotlight").gameObject.SetActive (spotlightActive);
			GetComponent<AudioSource>().Play();
			// Movement scales with Time.deltaTime, which is zero while timeScale is zero, so every
			// enemy stops too.
			Time.timeScale = 0;
		} else if (other.tag == "Light") {
			targetTransform = other.transform;
			navTarget = player.transform.position;
		}
	}
}
