// A plain stand-in for the Unity engine, written from what src/ and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public record struct Vector3 (float x, float y, float z) {
		public static Vector3 zero => default;
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => this * (1 / magnitude);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator * (Vector3 a, float d) => new (a.x * d, a.y * d, a.z * d);
		public override string ToString () => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public record struct Quaternion (Vector3 forward) {
		public static Quaternion LookRotation (Vector3 direction) => new (direction.normalized);
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) => LookRotation (a.forward + (b.forward - a.forward) * t);
	}

	public static class Mathf {
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0, 1);
	}

	public static class Time {
		public static float fixedDeltaTime = 0.02f, timeScale = 1, time;
		public static float deltaTime => 0.02f * timeScale;
	}

	public enum KeyCode { R, Joystick1Button7 }

	public static class Input {
		internal static HashSet<object> down = new ();
		public static void Press (object key) => down.Add (key);
		public static bool GetKeyDown (KeyCode key) => down.Contains (key);
		public static bool GetButtonDown (string button) => down.Contains (button);
	}

	public record WaitForSeconds (float seconds) {
		internal float until = Time.time + seconds;
	}

	public class Object {
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Component {
			var copy = new GameObject (original.gameObject.name) { tag = original.tag, transform = { position = position, rotation = rotation } };
			foreach (var part in original.gameObject.components.Skip (1))
				copy.Add ((Component)part.MemberwiseClone ());
			foreach (var child in original.transform.children)
				Instantiate (child, child.position, child.rotation).parent = copy.transform;
			return copy.GetComponent<T> ();
		}

		/// <summary>
		/// Removes the object and its children at once, whereas Unity destroys them at the end of
		/// the current frame.
		/// </summary>
		public static void Destroy (GameObject gameObject) {
			GameObject.all.Remove (gameObject);
			gameObject.transform.children.ForEach (child => Destroy (child.gameObject));
		}
	}

	public class GameObject : Object {
		public static List<GameObject> all = new ();
		internal List<Component> components = new ();
		internal bool active = true;
		public string name, tag;
		public Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = Add (new Transform ());
			all.Add (this);
		}

		public bool activeInHierarchy => active && (transform.parent?.gameObject.activeInHierarchy ?? true);
		public T AddComponent<T> () where T : Component, new () => Add (new T ());
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public void SetActive (bool value) => active = value;
		public static GameObject Find (string name) => all.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		/// <summary>
		/// A message with no matching method does nothing here; Unity's SendMessage logs an error
		/// by default when nothing receives it.
		/// </summary>
		public void SendMessage (string method, object value = null) => components.OfType<MonoBehaviour> ().ToList ().ForEach (s => s.Call (method, value));

		internal T Add<T> (T part) where T : Component {
			part.gameObject = this;
			components.Add (part);
			return part;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public bool enabled = true;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;
		public Vector3 forward => rotation.forward;
		internal List<Transform> children => GameObject.all.Select (o => o.transform).Where (t => t.parent == this).ToList ();
		public Transform FindChild (string name) => children.Find (c => c.gameObject.name == name);
		public void LookAt (Transform target) => rotation = Quaternion.LookRotation (target.position - position);
	}

	public class MonoBehaviour : Component {
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ())
				Engine.routines.Add (routine);
		}

		internal void Call (string method, object value = null) => GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, value == null ? null : new[] { value });
	}

	public class Light : Component {
		public float intensity, range;
	}

	public class Camera : Component { }
	public class MeshRenderer : Component { }
	public class Collider : Component { }

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public int plays;
		public void Play () => plays++;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		/// <summary>
		/// Adds the force straight to velocity, whereas Unity applies it during the physics step,
		/// scaled by mass and force mode.
		/// </summary>
		public void AddForce (Vector3 force) => velocity += force;
	}

	public class CharacterController : Collider {
		/// <summary>
		/// Moves the position with no collision handling, unlike Unity's CharacterController.
		/// </summary>
		public void Move (Vector3 motion) => transform.position += motion;
	}

	public static class Engine {
		internal static List<IEnumerator> routines = new ();
		static HashSet<MonoBehaviour> started = new ();
		static float steps;

		public static void Frame (Action contacts = null) {
			Time.time += Time.deltaTime;
			Scripts ().Where (started.Add).ToList ().ForEach (s => s.Call ("Start"));
			for (; steps < Time.time; steps += Time.fixedDeltaTime) {
				Scripts ().ForEach (s => s.Call ("FixedUpdate"));
				contacts?.Invoke ();
			}
			Scripts ().ForEach (s => s.Call ("Update"));
			routines.RemoveAll (routine => !(routine.Current is WaitForSeconds wait && Time.time < wait.until) && !routine.MoveNext ());
			Input.down.Clear ();
		}

		static List<MonoBehaviour> Scripts () => GameObject.all.SelectMany (o => o.components.OfType<MonoBehaviour> ()).Where (s => s.enabled && s.gameObject.activeInHierarchy).ToList ();
	}
}

namespace UnityEngine.UI {
	public class Text : Component { }
}

namespace UnityEngine.SceneManagement {
	public record struct Scene (string name);

	public static class SceneManager {
		static string active = "scene1";
		public static Scene GetActiveScene () => new (active);

		/// <summary>
		/// Switches the scene and drops every object immediately, whereas Unity completes the load
		/// in a later frame.
		/// </summary>
		public static void LoadScene (string name) {
			active = name;
			GameObject.all.Clear ();
		}
	}
}
