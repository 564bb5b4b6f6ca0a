// Stand-in for the Unity engine's frame loop (Unity is not on these machines): it keeps the
// scene's objects, runs one frame at a time (fixed step 0.02 s) and loads levels from the
// builders that the Player registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static Action<string> Print = Console.WriteLine;
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static float time;
		static int frame;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static List<Component> building;
		internal static string pendingLevel;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invoke> invokes = new List<Invoke>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		class Coroutine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public object wait;
			public float until;
			public int frame;
		}

		class Invoke {
			public MonoBehaviour owner;
			public string method;
			public float next, rate;
		}

		// Loads a level at once (the Player's first scene, or a test's).
		public static void LoadLevel(string name) {
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray()) {
				if (!go.kept) {
					go.Kill();
				}
			}
			building = new List<Component>();
			Scenes[name]();
			List<Component> created = building;
			building = null;
			foreach (Component c in created) {
				Awake(c);
			}
			Print("level: " + name);
			// Unity passes the loaded level's index to OnLevelWasLoaded; this stub passes null
			// instead.
			Broadcast("OnLevelWasLoaded", null);
		}

		public static void Step() {
			frame++;
			time += Time.deltaTime;
			Network.Pump();
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started) {
					b.started = true;
					Call(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				// FixedUpdate runs exactly once per Step here, while Unity runs it once for each
				// fixed step that has passed, which can be none or several in one frame.
				Call(b, "FixedUpdate", null);
			}
			foreach (MonoBehaviour b in Behaviours()) {
				Call(b, "Update", null);
			}
			foreach (Coroutine co in coroutines.ToArray()) {
				if (!co.owner || !co.owner.gameObject.active) {
					coroutines.Remove(co);
				} else if (Ready(co)) {
					Resume(co);
				}
			}
			foreach (Invoke inv in invokes.ToArray()) {
				while (invokes.Contains(inv) && inv.owner && inv.next <= time + 0.0001f) {
					inv.next += inv.rate;
					Call(inv.owner, inv.method, null);
				}
				if (!inv.owner) {
					invokes.Remove(inv);
				}
			}
			Triggers();
			GUI.Begin();
			foreach (MonoBehaviour b in Behaviours()) {
				Call(b, "OnGUI", null);
			}
			GUI.End();
			Network.Sync();
			foreach (Object o in destroyQueue.ToArray()) {
				o.Kill();
			}
			destroyQueue.Clear();
			if (pendingLevel != null) {
				LoadLevel(pendingLevel);
			}
		}

		internal static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.active) {
					foreach (Component c in go.components) {
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.enabled) {
							list.Add(b);
						}
					}
				}
			}
			return list;
		}

		internal static void Created(Component c) {
			if (building != null) {
				building.Add(c);
			} else {
				Awake(c);
			}
		}

		static void Awake(Component c) {
			if (c is MonoBehaviour && c.gameObject.active && objects.Contains(c.gameObject)) {
				Call((MonoBehaviour)c, "Awake", null);
			}
		}

		// Sends a message to every active object: the engine's events.
		public static void Broadcast(string method, object arg) {
			foreach (GameObject go in objects.ToArray()) {
				if (go.active) {
					go.SendMessage(method, arg);
				}
			}
		}

		internal static MethodInfo Method(Type type, string name) {
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType) {
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
						if (mi.Name == name && mi.GetParameters().Length <= 1) {
							m = mi;
						}
					}
				}
				methods[(type, name)] = m;
			}
			return m;
		}

		// Calls a script's method with or without its argument, as the method declares; a method
		// that returns IEnumerator starts as a coroutine.
		internal static void Call(MonoBehaviour b, string name, object arg) {
			MethodInfo m = Method(b.GetType(), name);
			if (m != null) {
				Run(b, m, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
		}

		internal static void Run(MonoBehaviour b, MethodInfo m, object[] args) {
			try {
				object result = m.Invoke(b, args);
				if (result is IEnumerator) {
					b.StartCoroutine((IEnumerator)result);
				}
			} catch (TargetInvocationException e) {
				Print("exception: " + e.InnerException);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			coroutines.Add(co);
			Resume(co);
		}

		static bool Ready(Coroutine co) {
			if (co.frame == frame) {
				return false;
			}
			if (co.wait is WWW) {
				return ((WWW)co.wait).isDone;
			}
			return co.until <= time + 0.0001f;
		}

		static void Resume(Coroutine co) {
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Print("exception: " + e);
				more = false;
			}
			if (!more) {
				coroutines.Remove(co);
				return;
			}
			co.wait = co.routine.Current;
			co.until = time;
			co.frame = frame;
			// Only WaitForSeconds (and WWW, in Ready) delays a coroutine here; any other yielded
			// value, a nested coroutine included, resumes on the next frame, whereas Unity waits
			// for a yielded coroutine to finish.
			if (co.wait is WaitForSeconds) {
				co.until = time + ((WaitForSeconds)co.wait).seconds;
			}
		}

		internal static void InvokeRepeating(MonoBehaviour owner, string method, float delay, float rate) {
			Invoke inv = new Invoke();
			inv.owner = owner;
			inv.method = method;
			inv.next = time + delay;
			inv.rate = rate;
			invokes.Add(inv);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method) {
			invokes.RemoveAll(inv => inv.owner == owner && (method == null || inv.method == method));
		}

		// Each fixed step, overlapping boxes of which one is a trigger send OnTriggerEnter when
		// they begin to overlap and OnTriggerStay while they do, to both objects.
		static void Triggers() {
			// Unlike Unity, no Rigidbody is needed for these events, and OnTriggerExit is never
			// sent when two boxes stop overlapping.
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in objects) {
				Collider c = go.active ? (Collider)go.GetComponent(typeof(Collider)) : null;
				if (c != null) {
					colliders.Add(c);
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && a.Overlaps(b)) {
						now.Add((a, b));
						string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
						a.gameObject.SendMessage(message, b);
						b.gameObject.SendMessage(message, a);
					}
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
