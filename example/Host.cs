/*
 * Builds a small level out of game objects, engine components and game scripts, then drives it
 * frame by frame without a real engine. Main presses inputs, sends trigger messages between
 * objects, steps frames and prints the resulting state at each numbered step. It shares static
 * state with the engine (the GameObject.all list, Time and Input), so Build must run before any
 * lookup and again after a scene load, because loading clears the list. The helpers look objects
 * up by name through Find, which only sees active objects, so At and Get throw a
 * NullReferenceException once a named object is gone or inactive.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static System.Console;
using static UnityEngine.Engine;
using static UnityEngine.GameObject;
using static UnityEngine.SceneManagement.SceneManager;

// The host's part: the level, key presses, contacts and frames.
public static class Host {
	/// <summary>
	/// Wires the scripts to each other through fields. Light and Bullet start inactive, and Glow is
	/// inactive through its Bullet parent, so Find skips them and the engine runs none of their
	/// scripts until active copies exist.
	/// </summary>
	public static void Build () {
		var player = Make ("Player", 0, 1, -4);
		player.tag = "Player";
		player.AddComponent<Collider> ();
		var light = Make ("Light");
		light.tag = "Light";
		light.SetActive (false);
		light.AddComponent<Light> ();
		light.AddComponent<Dimmer> ();
		light.AddComponent<Collider> ();
		var bullet = Make ("Bullet");
		bullet.SetActive (false);
		bullet.AddComponent<Rigidbody> ();
		bullet.AddComponent<FootLight> ().lightObj = light.transform;
		var glow = Make ("Glow");
		glow.transform.parent = bullet.transform;
		glow.AddComponent<Light> ().intensity = 2;
		glow.AddComponent<Dimmer> ();
		var gun = Make ("Gun", 2, 1.5f, -2);
		gun.AddComponent<AudioSource> ();
		var shooter = gun.AddComponent<Gun> ();
		shooter.bullet = bullet.transform;
		shooter.tip = gun.transform;
		// The stub quaternion keeps only the normalized direction, so tip.forward is (1, -0.5, 2)
		// divided by about 2.29, roughly (0.44, -0.22, 0.87).
		shooter.tip.rotation = Quaternion.LookRotation (new Vector3 (1, -0.5f, 2));
		Make ("Floor").AddComponent<Collider> ();
		Make ("Table", 3, 0.8f, 2).AddComponent<Collider> ();
		Make ("Chair", -3, 0.5f, 2).AddComponent<Collider> ();
		var patrolCamera = Make ("PatrolCamera").AddComponent<Camera> ();
		var caughtCamera = Make ("CaughtCamera").AddComponent<Camera> ();
		caughtCamera.enabled = false;
		var gameOverText = Make ("GameOverText").AddComponent<Text> ();
		gameOverText.enabled = false;
		// Enemy bodies are named after the enum member, which is what lets Enemies, At and Get
		// reach them by name. Enemies stand 4 apart on x, and a member with value 1 sits at x 0.
		// Each enemy gets two waypoints 1.5 apart on z at its own x.
		for (var type = EnemyType.Patrolling; type <= EnemyType.Navigating; type++) {
			var x = (int)type * 4 - 4;
			var body = Make (type.ToString (), x, 0, 6);
			body.AddComponent<CharacterController> ();
			body.AddComponent<AudioSource> ();
			Make ("Spotlight").transform.parent = body.transform;
			var enemy = body.AddComponent<Enemy> ();
			enemy.type = type;
			enemy.player = player.transform;
			enemy.PatrolCamera = patrolCamera;
			enemy.CaughtCamera = caughtCamera;
			enemy.gameOverText = gameOverText;
			enemy.pauseDuration = 0.2f;
			enemy.waypoint = new[] { Make ("Waypoint", x, 0, 6).transform, Make ("Waypoint", x, 0, 7.5f).transform };
		}
		var door = Make ("Door");
		// Step 7 of Main compares the time until the scene changes with this clip length.
		door.AddComponent<AudioSource> ().clip = new AudioClip { length = 1.5f };
		door.AddComponent<nextLevel> ().nextScene = "scene2";
		var sign = Make ("Sign");
		sign.AddComponent<MeshRenderer> ();
		sign.AddComponent<showText> ();
	}

	/// <summary>
	/// The GameObject constructor adds the object to GameObject.all. The nested initializer sets
	/// the position on the transform the constructor created.
	/// </summary>
	static GameObject Make (string name, float x = 0, float y = 0, float z = 0) => new (name) { transform = { position = new (x, y, z) } };

	static void Main () {
		Build ();
		// The two Fire1 presses land in separate frames with one plain frame between them, because
		// each Frame clears the pressed keys.
		Shoot ();
		Frame ();
		Shoot ();
		WriteLine ($"1. Fire1 twice: {Shots}");
		Land ("Floor");
		WriteLine ($"2. Light at {Lamp}");
		// Interpolations are evaluated left to right, so the light count starts only after the
		// bullet is gone.
		WriteLine ($"3. Bullet gone in {Until (() => Find ("Bullet") == null)} frames, light {Until (() => Find ("Light") == null)} later; Fire1: {Shoot ().name}");
		Land ("Table");
		Send ("OnTriggerEnter", "Light", Enemies);
		Write ($"4. Light at {At ("Light")}; patrolling z:");
		// Runs 25 rounds of 4 lit frames, 100 frames in all, printing the patrolling z after each
		// round.
		for (var frame = 0; frame < 100; frame += 4) {
			Lit (4, Enemies);
			Write ($" {At ("Patrolling").z:F1}");
		}
		WriteLine ($"; seeking at {At ("Seeking")}, navigating at {At ("Navigating")}");
		Send ("OnTriggerEnter", "Player", "Seeking");
		Write ($"5. Caught: {Caught ("Seeking")}");
		Input.Press (KeyCode.R);
		Frame ();
		WriteLine ($"; R: {GetActiveScene ().name}, {all.Count} objects, time {Time.timeScale}");
		// Rebuilds the level so the later steps have objects to find after the R step.
		Build ();
		Frame ();
		WriteLine ($"6. Sign text: player at it {Sign ("OnTriggerStay", "Player")}, gone {Sign ("OnTriggerExit", "Player")}");
		// The door's AudioSource is fetched before the contact, so it can still be read after the
		// scene changes.
		var door = Get<AudioSource> ("Door");
		Send ("OnTriggerEnter", "Player", "Door");
		// Multiplying frames by deltaTime gives seconds: 75 frames at time scale 1 gives 75 × 0.02
		// = 1.50 s.
		WriteLine ($"7. Door sound {door.plays}; {Until (() => GetActiveScene ().name != "scene1") * Time.deltaTime:F2}s later ({door.clip.length}s clip): {GetActiveScene ().name}");
	}

	/// <summary>
	/// Instantiate copies keep the name Bullet but are created active, so the count covers live
	/// copies and not the inactive original.
	/// </summary>
	public static string Shots => $"{all.Count (o => o.name == "Bullet" && o.activeInHierarchy)} bullet at {At ("Bullet")}, {Get<AudioSource> ("Gun").plays} sound, heading {Get<Rigidbody> ("Bullet").velocity.normalized}";

	public static string Lamp => $"{At ("Light")}, intensity {Get<Light> ("Light").intensity}, range {Get<Light> ("Light").range}";

	public static bool Sign (string message, string other) {
		Send (message, other, "Sign");
		return Get<MeshRenderer> ("Sign").enabled;
	}

	public static string Caught (string name) {
		var enemy = Get<Enemy> (name);
		return $"cameras {enemy.PatrolCamera.enabled}/{enemy.CaughtCamera.enabled}, text {enemy.gameOverText.enabled}, spotlight {enemy.transform.FindChild ("Spotlight").gameObject.activeInHierarchy}, sound {enemy.GetComponent<AudioSource> ().plays}, time {Time.timeScale}";
	}

	/// <summary>
	/// Enum.GetNames orders the names by value; the tests index this array as Patrolling, Seeking,
	/// Navigating.
	/// </summary>
	public static string[] Enemies = Enum.GetNames<EnemyType> ();

	public static Vector3 At (string name) => Find (name).transform.position;

	public static T Get<T> (string name) => Find (name).GetComponent<T> ();

	/// <summary>
	/// Passes the sender's Collider as the argument. Every script on each target is called, and a
	/// script without that method ignores the message.
	/// </summary>
	public static void Send (string message, string collider, params string[] to) {
		foreach (var name in to)
			Find (name).SendMessage (message, Get<Collider> (collider));
	}

	public static void Land (string on) => Send ("OnTriggerEnter", on, "Bullet");

	/// <summary>
	/// Returns the first active Bullet after the frame, or null when there is none.
	/// </summary>
	public static GameObject Shoot () {
		Input.Press ("Fire1");
		Frame ();
		return Find ("Bullet");
	}

	/// <summary>
	/// Frame runs the contacts action after each fixed step, so at time scale 1 and a fixed step of
	/// 0.02 each lit frame delivers exactly one OnTriggerStay.
	/// </summary>
	public static void Lit (int frames, params string[] enemies) {
		for (var frame = 0; frame < frames; frame++)
			Frame (() => Send ("OnTriggerStay", "Light", enemies));
	}

	/// <summary>
	/// The condition is checked before each frame, so this returns 0 when it already holds. The
	/// loop stops at 1000 frames, so 1000 means the condition was not met.
	/// </summary>
	public static int Until (Func<bool> done) {
		var frames = 0;
		for (; !done () && frames < 1000; frames++)
			Frame ();
		return frames;
	}
}
