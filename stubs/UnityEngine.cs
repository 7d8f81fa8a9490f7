// Stands in for Unity's engine (UnityEngine): objects, components and the engine's small services.
// Nothing renders or plays; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

		/// <summary>
		/// Only a GameObject can be passed here, while Unity also accepts a component and keeps its
		/// GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

		/// <summary>Copies the object with its children and components; references into the copied
		/// hierarchy point at the copies.</summary>
		public static T Instantiate<T>(T original) where T : Object => Engine.copy(original);

		/// <summary>
		/// Returns the name alone, while Unity appends the type in parentheses.
		/// </summary>
		public override string ToString() => name;
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept, destroyed;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			if (active == value || destroyed) {
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			if (Engine.building || was == activeInHierarchy) {
				return;
			}
			if (value) {
				Engine.enable(this);
			} else {
				Engine.disable(this);
			}
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			if (!Engine.building && activeInHierarchy && component is MonoBehaviour behaviour) {
				Engine.wake(behaviour);
			}
			return component;
		}

		/// <summary>
		/// A tag that no active object carries gives null here, while Unity throws for a tag that
		/// is not defined in the project.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
		internal Component copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component {
		bool on = true;

		/// <summary>Sends OnEnable or OnDisable to an awake behaviour of an active object.</summary>
		public bool enabled {
			get => on;
			set {
				if (on == value) {
					return;
				}
				on = value;
				if (this is MonoBehaviour behaviour && behaviour.awake && gameObject.activeInHierarchy) {
					Engine.send(behaviour, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake, started;

		/// <summary>Runs the routine at once up to its first yield.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.start(this, routine);

		public void StartCoroutine(string methodName, object value) => Engine.start(this, (IEnumerator)Engine.send(this, methodName, value));

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.repeats.Add(new Engine.Repeat { owner = this, method = methodName, next = Engine.time + time, rate = repeatRate });

		public void CancelInvoke() => Engine.repeats.RemoveAll(r => r.owner == this);

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component {
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting it keeps the local position and rotation.</summary>
		public Transform parent {
			get => up;
			// Unity's parent setter keeps the world position and rotation instead.
			set {
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position {
			// The parents' scale is left out of the world position, while Unity applies it.
			get => up == null ? localPosition : up.position + up.rotation * localPosition;
			set => localPosition = up == null ? value : up.rotation.inverse * (value - up.position);
		}

		public Quaternion rotation {
			get => up == null ? localRotation : up.rotation * localRotation;
			set => localRotation = up == null ? value : up.rotation.inverse * value;
		}

		public Vector3 forward => rotation * Vector3.forward;

		/// <summary>Moves in local space.</summary>
		public void Translate(Vector3 translation) => position += rotation * translation;

		public void Rotate(Vector3 eulers, Space relativeTo) =>
			rotation = relativeTo == Space.World ? Quaternion.Euler(eulers) * rotation : rotation * Quaternion.Euler(eulers);
	}

	public enum Space { World, Self }

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime => Engine.frameTime * timeScale;
	}

	public static class Application {
		public static int targetFrameRate;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarVsPolice");
		/// <summary>
		/// Only writes the address to the console instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
	}

	public static class SystemInfo {
		public static string deviceModel = "stand-in";
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}

	public class Texture2D : Object { }
	public class AudioClip : Object { }

	public static class AudioListener {
		public static float volume = 1;
	}

	/// <summary>Plays nothing.</summary>
	public class AudioSource : Behaviour {
		public float volume = 1;
		public bool ignoreListenerVolume;
		public void PlayOneShot(AudioClip clip) { }
		public void Play() { }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
	}

	/// <summary>A trigger sphere around the object's position.</summary>
	public class Collider : Component {
		public float radius = 0.5f;
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public Vector3 position => transform.position;
	}

	public class MeshRenderer : Component {
		public Material material = new Material();
	}

	public class Material : Object {
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Vector2 mainTextureOffset;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public float GetFloat(string name) => floats.GetValueOrDefault(name);
		public void SetFloat(string name, float value) => floats[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
		public void SetColor(string name, Color value) => colors[name] = value;
	}

	public class TrailRenderer : Component {
		public float time;
	}

	/// <summary>Waits in scaled time.</summary>
	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>Waits in real time, whatever Time.timeScale is.</summary>
	public class WaitForSecondsRealtime {
		internal readonly float seconds;
		public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
	}
}
