// Stand-in for the Unity engine: only the types and members that src/ calls, with plain behaviour
// (objects in one loaded scene, frames, coroutines, messages found by name, PlayerPrefs in memory)
// and no graphics, sound or physics. Engine, at the end, holds the few members the start needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Advertisements { }
namespace UnityEngine.SocialPlatforms { }
namespace UnityEngine.SocialPlatforms.GameCenter { }

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool isDestroyed;

		/// <summary>
		/// Destroy takes effect at once here, while Unity defers the destruction until after the
		/// current frame's update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
				go.Remove();
			else if (obj is Component c) {
				c.isDestroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			(target as GameObject ?? ((Component)target).gameObject).kept = true;
		}

		/// <summary>
		/// Only a GameObject can be copied here; Unity's Instantiate also accepts a component and
		/// copies its object.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return ((GameObject)original).Clone(null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Clone(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.Components().OfType<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal bool kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// SetActive only sets the flag here; Unity also calls OnEnable or OnDisable on the
		/// object's behaviours.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Awake runs here only at the next frame; Unity calls it inside AddComponent when the
		/// object is active.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>
		/// A message that no method receives does nothing here, unlike Unity, whose default options
		/// log an error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(b, methodName, value);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.Active().FirstOrDefault(g => g.tag == tag);
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.parent = parent;
			foreach (Component c in components.Where(c => c != transform)) {
				Component clone = c.Copy();
				clone.gameObject = copy;
				if (clone is MonoBehaviour b)
					b.awoken = b.started = false;
				copy.components.Add(clone);
			}
			foreach (Transform child in transform.children)
				child.gameObject.Clone(copy.transform);
			return copy;
		}

		internal void Remove()
		{
			foreach (Transform child in transform.children.ToList())
				child.gameObject.Remove();
			transform.parent = null;
			isDestroyed = true;
			components.ForEach(c => c.isDestroyed = true);
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public bool CompareTag(string tag) { return gameObject.tag == tag; }

		internal Component Copy() { return (Component)MemberwiseClone(); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default;
		}
	}

	public class Transform : Component
	{
		public Vector3 position, eulerAngles;
		public Quaternion rotation;
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform GetChild(int index) { return children[index]; }

		public void Rotate(Vector3 eulers) { eulerAngles += eulers; }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(string methodName, object value)
		{
			Engine.Run(this, (IEnumerator)Engine.Call(this, methodName, value));
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
	}

	public static class Time
	{
		public static float deltaTime, timeScale = 1;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the life of the process; Unity stores PlayerPrefs on
		/// disk.
		/// </summary>
		internal static SortedDictionary<string, int> values = new SortedDictionary<string, int>();
		public static int GetInt(string key) { return values.GetValueOrDefault(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.resources.GetValueOrDefault(path); }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.pressed == key; }
	}

	public static class Application
	{
		public static string identifier = "com.example.bombcar";
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
		public static void Quit() { Engine.quit = true; }
		public static void LoadLevel(string name) { Engine.pending = name; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public class AudioClip : Object { }
	public class Material : Object { }
	public class Sprite : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public List<AudioClip> played = new List<AudioClip>();
		/// <summary>
		/// The clip is only recorded in played; nothing is heard, unlike Unity.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}

	public class BoxCollider : Collider { }
	public class CapsuleCollider : Collider { }

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 force, torque;
		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
	}

	public class Animator : Behaviour { }

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class MeshRenderer : Component
	{
		public Material material;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	/// <summary>What the start needs beside the engine's own members: scenes, prefabs, frames and keys.</summary>
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
		public static string sceneName;
		public static KeyCode? pressed;
		public static bool quit;
		internal static string pending;
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float wait;
		}

		public static IEnumerable<GameObject> Active() { return objects.Where(g => g.activeInHierarchy).ToList(); }

		internal static IEnumerable<Component> Components() { return Active().SelectMany(g => g.components); }

		public static IEnumerable<GameObject> Roots() { return objects.Where(g => g.transform.parent == null).ToList(); }

		public static IReadOnlyDictionary<string, int> Prefs => PlayerPrefs.values;

		/// <summary>Takes an object and its children out of the scene: it stays a prefab until Instantiate copies it in.</summary>
		public static GameObject Prefab(GameObject prefab)
		{
			objects.Remove(prefab);
			foreach (Transform child in prefab.transform.children)
				Prefab(child.gameObject);
			return prefab;
		}

		/// <summary>Destroys every object that DontDestroyOnLoad did not keep and builds the named scene.</summary>
		public static void Load(string name)
		{
			pending = null;
			foreach (GameObject g in Roots().Where(g => !g.kept))
				g.Remove();
			sceneName = name;
			scenes[name]();
		}

		/// <summary>Runs one frame of dt seconds; true when it ended by loading a scene.</summary>
		public static bool Frame(float dt)
		{
			Time.deltaTime = dt * Time.timeScale;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken)) {
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.enabled)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && !b.isDestroyed && b.gameObject.activeInHierarchy)
					Call(b, "Update");
			foreach (Routine r in routines.ToList()) {
				if (r.owner.isDestroyed)
					routines.Remove(r);
				else if ((r.wait -= Time.deltaTime) <= 0)
					Step(r);
			}
			pressed = null;
			if (pending == null)
				return false;
			Load(pending);
			return true;
		}

		/// <summary>Empties the scene, the prefabs, the saved prefs and the engine's statics (for tests).</summary>
		public static void Reset()
		{
			objects.Clear();
			routines.Clear();
			scenes.Clear();
			resources.Clear();
			PlayerPrefs.DeleteAll();
			Time.timeScale = 1;
			AudioListener.pause = quit = false;
			pending = null;
			pressed = null;
		}

		static List<MonoBehaviour> Behaviours()
		{
			return Components().OfType<MonoBehaviour>().ToList();
		}

		internal static object Call(object target, string method, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}

		internal static void Run(MonoBehaviour owner, IEnumerator steps)
		{
			Routine r = new Routine { owner = owner, steps = steps };
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r)
		{
			if (r.steps.MoveNext())
				r.wait = (r.steps.Current as WaitForSeconds)?.seconds ?? 0;
			else
				routines.Remove(r);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text; }
	public class Slider : Behaviour { public float value; }
	public class Image : Behaviour { public Sprite overrideSprite; }
	public class Button : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.pending = sceneName; }
	}
}
