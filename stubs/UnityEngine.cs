// Stand-in for the Unity engine: only the members that src/ and Program.cs call, with the engine's
// object lifecycle (Awake, Start, Update, coroutines) on a fixed frame clock. No renderer, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		public static GameObject Instantiate (GameObject original) {
			GameObject copy = original.Copy(null);
			GameObject.WakeAll();
			return copy;
		}

		public static T[] FindObjectsOfType<T> () {
			return GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		// The loaded scene, in the order its objects were made.
		internal static List<GameObject> scene = new List<GameObject>();
		List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			activeSelf = value;
			if (value) WakeAll();
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T> () {
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T> () {
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
				if (found == null && child.gameObject.activeSelf) found = child.gameObject.GetComponentInChildren<T>();
			return found;
		}

		public T GetComponentInParent<T> () {
			T found = GetComponent<T>();
			return found == null && transform.parent != null ? transform.parent.gameObject.GetComponentInParent<T>() : found;
		}

		public static GameObject Find (string name) {
			return scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return scene.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		internal GameObject Copy (Transform parent) {
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.SetParent(parent, false);
			foreach (Component component in components) copy.components.Add(component.CopyTo(copy));
			foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
			return copy;
		}

		// Awake, once, for every script whose object is active in the hierarchy and has not woken yet.
		internal static void WakeAll () {
			for (int i = 0; i < scene.Count; i++)
				foreach (MonoBehaviour script in scene[i].GetComponents<MonoBehaviour>())
					if (!script.awoken && scene[i].activeInHierarchy) {
						script.awoken = true;
						script.Call("Awake");
					}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T> () {
			return gameObject.GetComponentInChildren<T>();
		}

		internal Component CopyTo (GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component {
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();

		public void SetParent (Transform parent, bool worldPositionStays) {
			if (this.parent != null) this.parent.children.Remove(this);
			this.parent = parent;
			if (parent != null) parent.children.Add(this);
		}

		public Transform FindChild (string name) {
			// This stub matches only a direct child by its exact name, unlike Unity's FindChild,
			// which also takes a slash-separated path to a deeper child.
			return children.FirstOrDefault(c => c.gameObject.name == name);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public static void print (object message) {
			Console.WriteLine(message);
		}

		public void StartCoroutine (IEnumerator routine) {
			Engine.Resume(routine);
		}

		internal void Call (string method) {
			MethodInfo found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (found != null) found.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public class Light : Behaviour { }
	public class SpriteRenderer : Behaviour { }
	public class BoxCollider : Behaviour { }
	public class Camera : Behaviour { }
	public class Canvas : Behaviour { }

	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool (string name, bool value) {
			bools[name] = value;
		}

		public bool GetBool (string name) {
			return bools.ContainsKey(name) && bools[name];
		}
	}

	public class AudioSource : Behaviour {
		public float volume = 1f;
		public bool loop;
		public AudioClip clip;
		float playedAt = -1f;

		// Plays from Play() until Stop(), or, without loop, until the clip has run its length.
		public bool isPlaying {
			get { return clip != null && playedAt >= 0f && (loop || Time.time < playedAt + clip.length); }
		}

		public void Play () {
			playedAt = Time.time;
		}

		public void Stop () {
			playedAt = -1f;
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	public class Material : Object {
		public Vector2 mainTextureOffset;
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public class Sprite : Object { }

	// A path names a PNG under Resources/ in the build output, without its extension.
	public static class Resources {
		static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// The type argument is ignored here. Every PNG in the folder becomes a Sprite, sorted by
		/// ordinal file name, and a missing folder gives an empty array; Unity loads the assets of
		/// the requested type.
		/// </summary>
		public static Object[] LoadAll (string path, Type type) {
			string folder = Path.Combine(root, path);
			if (!Directory.Exists(folder)) return new Object[0];
			return Directory.GetFiles(folder, "*.png").OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => new Sprite { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
		}

		public static T Load<T> (string path) where T : Object {
			// Only a Sprite can come back in this stub: any other T gives null even when the PNG
			// exists, unlike Unity, which loads the asset as the requested type.
			return File.Exists(Path.Combine(root, path + ".png")) ? new Sprite { name = Path.GetFileName(path) } as T : null;
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range (int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// Every frame lasts exactly 0.1 seconds in this stub, unlike Unity, where deltaTime
		/// follows real frame time.
		/// </summary>
		public static float deltaTime { get { return 0.1f; } }
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		internal static KeyCode down;

		public static bool GetKeyDown (KeyCode key) {
			return key == down;
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// Kept in a small file in the working folder, so that a later launch sees them.
	public static class PlayerPrefs {
		/// <summary>
		/// Prefs live as key=value lines in PlayerPrefs.txt in the working folder and are written
		/// at once by each SetInt, not kept in Unity's per-platform store.
		/// </summary>
		const string file = "PlayerPrefs.txt";

		static List<string> Lines () {
			return File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
		}

		public static bool HasKey (string key) {
			return Lines().Any(l => l.StartsWith(key + "="));
		}

		public static void SetInt (string key, int value) {
			List<string> lines = Lines();
			lines.RemoveAll(l => l.StartsWith(key + "="));
			lines.Add(key + "=" + value);
			File.WriteAllLines(file, lines);
		}
	}

	public static class Application {
		public static bool quitRequested;

		public static void Quit () {
			// This stub only sets a flag that the start's input loop checks, unlike Unity, where
			// Quit closes the player.
			quitRequested = true;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class HideInInspector : Attribute { }

	// What the start needs of the engine: load an empty scene, run a frame, press a key.
	public static class Engine {
		static List<(float at, IEnumerator routine)> waiting = new List<(float at, IEnumerator routine)>();
		static int frames;

		public static void Load () {
			GameObject.scene.Clear();
			waiting.Clear();
			frames = 0;
			Time.time = 0f;
			Input.down = KeyCode.None;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Application.quitRequested = false;
		}

		public static void Frame () {
			Time.time = ++frames * Time.deltaTime;
			GameObject.WakeAll();
			EachScript(s => { if (!s.started) { s.started = true; s.Call("Start"); } });
			EachScript(s => { if (s.started) s.Call("Update"); });
			List<(float at, IEnumerator routine)> due = waiting.Where(w => w.at <= Time.time).ToList();
			waiting.RemoveAll(due.Contains);
			foreach ((float at, IEnumerator routine) w in due) Resume(w.routine);
			Input.down = KeyCode.None;
		}

		public static void Press (KeyCode key) {
			Input.down = key;
		}

		// Runs a coroutine up to its next yield; after WaitForSeconds it goes on once that much time has passed.
		internal static void Resume (IEnumerator routine) {
			if (routine.MoveNext()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				waiting.Add((Time.time + (wait == null ? 0f : wait.seconds), routine));
			}
		}

		static void EachScript (Action<MonoBehaviour> action) {
			for (int i = 0; i < GameObject.scene.Count; i++)
				foreach (MonoBehaviour script in GameObject.scene[i].GetComponents<MonoBehaviour>())
					if (script.enabled && script.gameObject.activeInHierarchy) action(script);
		}
	}
}
