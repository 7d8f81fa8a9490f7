// Stands in for Unity's player loop: it holds every object and runs 1/60 s frames in Unity's order
// (Start, FixedUpdate, plain physics, Update, due invokes and coroutines, LateUpdate, destruction),
// loads scenes through the builders registered for their build index, and clears all for a fresh start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const float frameTime = 1f / 60f;
		public static readonly List<GameObject> objects = new List<GameObject>();

		/// <summary>The scene builders by build index.</summary>
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

		internal class Routine {
			internal MonoBehaviour owner;
			internal IEnumerator it;
			internal float until;
			internal int frame;
			internal bool real;
		}

		internal class Repeat {
			internal MonoBehaviour owner;
			internal string method;
			internal float next, rate;
		}

		internal static int sceneIndex, frameCount;
		internal static bool building;
		internal static float time, realtime;
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Repeat> repeats = new List<Repeat>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void run(float seconds) {
			for (int n = (int)Math.Round(seconds / frameTime); n > 0; n--) {
				frame();
			}
		}

		public static void frame() {
			frameCount++;
			time += Time.deltaTime;
			realtime += frameTime;
			foreach (var b in live()) {
				if (!b.started && b.isActiveAndEnabled) {
					b.started = true;
					send(b, "Start");
				}
			}
			// FixedUpdate runs exactly once per 1/60 s frame here, while Unity runs it on its own
			// fixed timestep, zero or more times a frame.
			each("FixedUpdate");
			physics();
			each("Update");
			foreach (var r in repeats.ToArray()) {
				if (r.next <= time && repeats.Contains(r) && r.owner.gameObject.activeInHierarchy) {
					r.next += r.rate;
					send(r.owner, r.method);
				}
			}
			foreach (var r in routines.ToArray()) {
				if (r.frame <= frameCount && (r.real ? realtime : time) >= r.until && routines.Contains(r)) {
					step(r);
				}
			}
			each("LateUpdate");
			foreach (var g in doomed.ToArray()) {
				kill(g);
			}
			doomed.Clear();
		}

		/// <summary>Destroys every object, kept ones too, and forgets all timing, scenes and tweens.</summary>
		public static void reset() {
			foreach (var g in objects.ToArray()) {
				kill(g);
			}
			doomed.Clear();
			contacts.Clear();
			scenes.Clear();
			DG.Tweening.DOTween.tweens.Clear();
			time = realtime = 0;
			frameCount = sceneIndex = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
		}

		internal static void load(int index) {
			if (!scenes.TryGetValue(index, out var build)) {
				Debug.LogError("scene " + index + " is not in the build");
				return;
			}
			foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) {
				kill(g);
			}
			sceneIndex = index;
			int first = objects.Count;
			building = true;
			try {
				build();
			} finally {
				building = false;
			}
			foreach (var g in objects.Skip(first).Where(g => g.transform.parent == null && g.activeSelf).ToArray()) {
				enable(g);
			}
		}

		static List<MonoBehaviour> live() =>
			objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		static void each(string message) {
			foreach (var b in live()) {
				if (b.isActiveAndEnabled) {
					send(b, message);
				}
			}
		}

		/// <summary>Calls the named method if the component has one; an exception is logged, as Unity
		/// does, and the frame goes on.</summary>
		internal static object send(Component c, string message, params object[] args) {
			var key = (c.GetType(), message);
			if (!methods.TryGetValue(key, out var m)) {
				methods[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			try {
				return m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
			} catch (Exception e) {
				Debug.LogError(e);
				return null;
			}
		}

		internal static void wake(MonoBehaviour b) {
			if (!b.awake) {
				b.awake = true;
				send(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy) {
				send(b, "OnEnable");
			}
		}

		/// <summary>Wakes the behaviours of an object that has just become active, and its active children.</summary>
		internal static void enable(GameObject g) {
			foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) {
				wake(b);
			}
			foreach (var child in g.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					enable(child.gameObject);
				}
			}
		}

		internal static void disable(GameObject g) {
			foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) {
				if (b.enabled && b.awake) {
					send(b, "OnDisable");
				}
				routines.RemoveAll(r => r.owner == b);
			}
			foreach (var child in g.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					disable(child.gameObject);
				}
			}
		}

		internal static void start(MonoBehaviour owner, IEnumerator it) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("coroutine not started: " + owner.name + " is inactive");
				return;
			}
			var r = new Routine { owner = owner, it = it };
			routines.Add(r);
			step(r);
		}

		static void step(Routine r) {
			bool more;
			try {
				more = r.it.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
				more = false;
			}
			if (!more) {
				routines.Remove(r);
				return;
			}
			var wait = r.it.Current;
			r.frame = frameCount + 1;
			r.real = wait is WaitForSecondsRealtime;
			// Only WaitForSeconds and WaitForSecondsRealtime set a wait here; any other yielded
			// value, a nested IEnumerator or Coroutine included, resumes on the next frame,
			// whereas Unity waits for a nested routine to finish.
			r.until = wait is WaitForSeconds scaled ? time + scaled.seconds : wait is WaitForSecondsRealtime real ? realtime + real.seconds : 0;
		}

		static void kill(GameObject g) {
			if (g.destroyed) {
				return;
			}
			g.transform.parent = null;
			// Destroyed objects get neither OnDisable nor OnDestroy here, unlike Unity, which
			// sends both to behaviours that have been active.
			mark(g);
			objects.RemoveAll(o => o.destroyed);
			routines.RemoveAll(r => r.owner.gameObject.destroyed);
			repeats.RemoveAll(r => r.owner.gameObject.destroyed);
		}

		static void mark(GameObject g) {
			g.destroyed = true;
			g.active = false;
			foreach (var child in g.transform.children) {
				mark(child.gameObject);
			}
		}

		internal static T copy<T>(T original) where T : Object {
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = clone(original as GameObject ?? ((Component)(object)original).gameObject, map);
			foreach (var c in map.Values.OfType<MonoBehaviour>()) {
				for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var v = f.GetValue(c);
						if (v != null && map.TryGetValue(v, out var to)) {
							f.SetValue(c, to);
						} else if (v is Object[] array) {
							var copied = (Object[])array.Clone();
							for (int i = 0; i < copied.Length; i++) {
								if (copied[i] != null && map.TryGetValue(copied[i], out var e)) {
									copied[i] = (Object)e;
								}
							}
							f.SetValue(c, copied);
						}
					}
				}
			}
			// A copy made while a scene builds is woken only when the build ends, with the rest,
			// whereas Unity runs Awake and OnEnable inside Instantiate.
			if (!building && root.activeSelf) {
				enable(root);
			}
			return (T)map[original];
		}

		static GameObject clone(GameObject g, Dictionary<object, object> map) {
			var c = new GameObject(g.name) { tag = g.tag, active = g.active };
			map[g] = c;
			map[g.transform] = c.transform;
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localRotation = g.transform.localRotation;
			c.transform.localScale = g.transform.localScale;
			foreach (var k in g.components.Skip(1)) {
				var n = k.copy();
				n.gameObject = c;
				if (n is MonoBehaviour b) {
					b.awake = b.started = false;
				}
				c.components.Add(n);
				map[k] = n;
			}
			foreach (var child in g.transform.children) {
				clone(child.gameObject, map).transform.parent = c.transform;
			}
			return c;
		}

		/// <summary>Rigidbodies turn by their angular velocity (at most 7 rad/s) and move by their
		/// velocity; overlapping collider spheres get OnTriggerEnter, then Stay, then Exit when they part.</summary>
		static void physics() {
			float dt = Time.deltaTime;
			var colliders = new List<Collider>();
			foreach (var g in objects.Where(g => g.activeInHierarchy).ToArray()) {
				foreach (var rb in g.components.OfType<Rigidbody>()) {
					var w = rb.angularVelocity;
					if (w.magnitude > 7) {
						rb.angularVelocity = w = w.normalized * 7;
					}
					if (w.magnitude > 0) {
						g.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * g.transform.rotation;
					}
					// No gravity is applied here: a rigidbody moves only by the velocity that
					// scripts give it, while Unity pulls rigidbodies down unless useGravity is
					// off.
					g.transform.position += rb.velocity * dt;
				}
				colliders.AddRange(g.components.OfType<Collider>());
			}
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					var (a, b) = (colliders[i], colliders[j]);
					// Any two colliders, taken as spheres, get trigger messages when they overlap,
					// needing neither isTrigger nor a rigidbody as they would in Unity, and they
					// never block each other.
					if (Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius) {
						now.Add((a, b));
					}
				}
			}
			foreach (var pair in now) {
				trigger(pair, contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			foreach (var pair in contacts) {
				if (!now.Contains(pair) && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy) {
					trigger(pair, "OnTriggerExit");
				}
			}
			contacts = now;
		}

		static void trigger((Collider a, Collider b) pair, string message) {
			foreach (var m in pair.a.GetComponents<MonoBehaviour>()) {
				if (m.isActiveAndEnabled) {
					send(m, message, pair.b);
				}
			}
			foreach (var m in pair.b.GetComponents<MonoBehaviour>()) {
				if (m.isActiveAndEnabled) {
					send(m, message, pair.a);
				}
			}
		}
	}
}
