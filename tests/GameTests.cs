/*
 * Checks the Host level's gameplay through the same helpers that Main uses. xUnit creates a new
 * instance for each test, so the constructor rebuilds the level before every test. It does not
 * reset Time.time or fixedDeltaTime, so a test that changes fixedDeltaTime restores it itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;
using static UnityEngine.Engine;
using static UnityEngine.GameObject;
using static UnityEngine.SceneManagement.SceneManager;

public class GameTests {
	public GameTests () {
		LoadScene ("scene1");
		Time.timeScale = 1;
		Build ();
		// One frame lets every script's Start run before the test acts.
		Frame ();
	}

	[Fact]
	public void Shooting () {
		var tip = Get<Gun> ("Gun").tip;
		Shoot ();
		Frame ();
		// The expected string allows only one live bullet and one sound after two presses one
		// frame apart.
		Shoot ();
		Assert.Equal ($"1 bullet at {tip.position}, 1 sound, heading {tip.forward}", Shots);
		var rest = Get<Rigidbody> ("Bullet");
		// Zeroes the live bullet's velocity and expects a later shot to leave it at zero.
		rest.velocity = Vector3.zero;
		Shoot ();
		Frame ();
		Assert.Equal (Vector3.zero, rest.velocity);
		LoadScene ("scene3");
		Build ();
		Assert.Null (Shoot ());
	}

	[Fact]
	public void FootLight () {
		Shoot ();
		Land ("Player");
		Land ("Table");
		// The light is expected at the bullet's x and z, 1 above the table: 0.8 + 1 = 1.8.
		Assert.Equal ($"{new Vector3 (At ("Bullet").x, At ("Table").y + 1, At ("Bullet").z)}, intensity 8, range 10", Lamp);
	}

	[Fact]
	public void Dimmer () {
		Shoot ();
		Land ("Chair");
		Frame ();
		// One frame after landing, the intensity must already be below 8 but still at least 1.
		Assert.InRange (Get<Light> ("Light").intensity, 1, 7.9f);
		Until (() => Find ("Light") == null);
		Assert.Null (Find ("Light") ?? Find ("Bullet"));
		Assert.NotNull (Shoot ());
	}

	[Fact]
	public void EnemiesMoveInTheLight () {
		Shoot ();
		Land ("Floor");
		var targets = new[] { At ("Light"), At ("Player") };
		Send ("OnTriggerEnter", "Light", Enemies);
		Find ("Player").transform.position = new Vector3 (9, 0, 9);
		var start = Enemies.Select (At).ToArray ();
		var patrol = Get<Enemy> ("Patrolling");
		patrol.loop = false;
		Lit (10, Enemies);
		var lit = Enemies.Select (At).ToArray ();
		Assert.Equal (start[0], lit[0]);
		// A fixed step of 0.04 gives one fixed step every other frame. The assert expects Seeking
		// to cover the same distance to one decimal place anyway.
		Time.fixedDeltaTime = 0.04f;
		Lit (10, "Seeking");
		Time.fixedDeltaTime = 0.02f;
		Assert.Equal ((lit[1] - start[1]).magnitude, (At ("Seeking") - lit[1]).magnitude, 1);
		Assert.Equal (lit[2], At ("Navigating"));
		Lit (40, Enemies);
		for (var i = 1; i < 3; i++)
			Assert.True ((At (Enemies[i]) - targets[i - 1]).magnitude < (start[i] - targets[i - 1]).magnitude - 2);
		var end = At ("Patrolling");
		Lit (20, "Patrolling");
		Assert.True (end == At ("Patrolling") && end.z > start[0].z + 1);
		patrol.loop = true;
		Lit (10, "Patrolling");
		Assert.True (At ("Patrolling").z < end.z);
	}

	[Fact]
	public void PlayerCaught () {
		// The floor contact and the first R press are expected to leave the later caught state
		// unchanged.
		Send ("OnTriggerEnter", "Floor", "Seeking");
		Input.Press (KeyCode.R);
		Frame ();
		Send ("OnTriggerEnter", "Player", "Seeking");
		Assert.Equal ("cameras False/True, text True, spotlight True, sound 1, time 0", Caught ("Seeking"));
		Input.Press (KeyCode.R);
		Frame ();
		Assert.Equal (1, Time.timeScale);
		Assert.Empty (all);
	}

	[Fact]
	public void SignText () {
		Assert.False (Sign ("OnTriggerStay", "Floor"));
		Assert.True (Sign ("OnTriggerStay", "Player"));
		Assert.False (Sign ("OnTriggerExit", "Player"));
	}

	[Fact]
	public void Door () {
		var sound = Get<AudioSource> ("Door");
		Send ("OnTriggerEnter", "Floor", "Door");
		Send ("OnTriggerEnter", "Player", "Door");
		Assert.Equal (1, sound.plays);
		// The window allows the clip length plus 0.03 s, which is one and a half frames at 0.02 s.
		Assert.InRange (Until (() => GetActiveScene ().name == "scene2") * Time.deltaTime, sound.clip.length, sound.clip.length + 0.03f);
	}
}
