// Stand-in for the Unity engine's player loop: the object registry, scene building, the
// lifecycle messages and the frame order. The host drives it through Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances the clock by exactly this step and runs FixedUpdate exactly once,
		/// unlike Unity, where frame length varies and the fixed step may run zero or several times
		/// in one frame.
		/// </summary>
		public const float FrameStep = 0.02f;
		internal const string DontDestroyScene = "DontDestroyOnLoad";

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly List<Behaviour> deferredAwake = new List<Behaviour>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static int building;

		internal static string sceneForNewObjects = "";
		internal static string activeScene = "";
		internal static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();

		/// <summary>Set by Application.Quit; the host ends its run.</summary>
		public static bool quitRequested;

		/// <summary>Runs first in each frame: input and UI events.</summary>
		public static event Action onInput;
		/// <summary>Runs in the fixed step: trigger checks.</summary>
		public static event Action onFixedStep;
		/// <summary>Runs after coroutines: audio, animation, tweens advance.</summary>
		public static event Action onAdvance;
		/// <summary>Runs after the frame's last step: captures and input reset.</summary>
		public static event Action onEndOfFrame;

		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

		internal static bool hasScene(string name) { return sceneBuilders.ContainsKey(name); }

		/// <summary>Builds a scene's objects; their Awake and OnEnable run once all are built, as when the engine loads a scene file.</summary>
		internal static void buildScene(string name, bool additive) {
			if (!additive) {
				foreach (GameObject go in objects.ToArray()) {
					if (go.scene != DontDestroyScene && go.transform.parent == null) destroyNow(go);
				}
				activeScene = name;
				Time.levelLoadTime = Time.time;
			}
			string old = sceneForNewObjects;
			sceneForNewObjects = name;
			building++;
			try { sceneBuilders[name](); }
			finally {
				building--;
				sceneForNewObjects = old;
			}
			if (building == 0) flushAwake();
		}

		/// <summary>Builds objects as a scene file would hold them: fields are set before Awake runs.</summary>
		public static void Build(Action build) {
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) flushAwake();
		}

		static void flushAwake() {
			while (deferredAwake.Count > 0) {
				Behaviour[] list = deferredAwake.ToArray();
				deferredAwake.Clear();
				foreach (Behaviour b in list) if (!b.destroyed && b.gameObject.activeInHierarchy) awake(b);
			}
		}

		internal static void register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> allObjects() { return objects.ToArray(); }

		internal static List<Object> findObjects(Type type) {
			List<Object> result = new List<Object>();
			foreach (GameObject go in objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result;
		}

		internal static void componentAdded(Component c) {
			Behaviour b = c as Behaviour;
			if (b == null || !c.gameObject.activeInHierarchy) return;
			if (building > 0) deferredAwake.Add(b);
			else awake(b);
		}

		static void awake(Behaviour b) {
			if (!b.awoken) {
				b.awoken = true;
				call(b, "Awake");
			}
			if (b._enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy) {
				b.onEnableCalled = true;
				call(b, "OnEnable");
			}
		}

		internal static void enabledChanged(Behaviour b) {
			if (!b.gameObject.activeInHierarchy || !b.awoken) return;
			if (b._enabled && !b.onEnableCalled) {
				b.onEnableCalled = true;
				call(b, "OnEnable");
			}
			else if (!b._enabled && b.onEnableCalled) {
				b.onEnableCalled = false;
				call(b, "OnDisable");
			}
		}

		internal static void activationChanged(GameObject go, bool active) {
			List<Behaviour> list = new List<Behaviour>();
			collectBehaviours(go, list);
			foreach (Behaviour b in list) {
				if (active) {
					if (!b.gameObject.activeInHierarchy) continue;
					if (building > 0) deferredAwake.Add(b);
					else awake(b);
				}
				else {
					if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
					if (b.onEnableCalled) {
						b.onEnableCalled = false;
						call(b, "OnDisable");
					}
				}
			}
		}

		static void collectBehaviours(GameObject go, List<Behaviour> list) {
			foreach (Component c in go.components.ToArray()) if (c is Behaviour && !c.destroyed) list.Add((Behaviour)c);
			foreach (Transform t in go.transform.children.ToArray()) collectBehaviours(t.gameObject, list);
		}

		internal static void destroyLater(Object obj, float t) {
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void destroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) destroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) destroyComponent(c);
				go.destroyed = true;
				if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null) {
				// Destroying a Transform here destroys its whole GameObject, unlike Unity, which
				// refuses with an error and leaves the object in place.
				if (comp is Transform) destroyNow(comp.gameObject);
				else {
					destroyComponent(comp);
					comp.gameObject.components.Remove(comp);
				}
				return;
			}
			obj.destroyed = true;
		}

		static void destroyComponent(Component c) {
			Behaviour b = c as Behaviour;
			if (b != null) {
				if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
				if (b.onEnableCalled) {
					b.onEnableCalled = false;
					call(b, "OnDisable");
				}
				if (b.awoken) call(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		/// <summary>Clones a GameObject with its children and components; references inside the clone point into the clone.</summary>
		internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent) {
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null) {
				Object copy = original.cloneShallow();
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			building++;
			GameObject clone;
			try {
				// The parent argument is never used, so the clone is always made as a root object,
				// unlike Unity, which places it under the given parent.
				clone = cloneTree(source, null, map);
				foreach (KeyValuePair<Object, Object> pair in map) remap(pair.Value, map);
				clone.name = source.name + "(Clone)";
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			}
			finally { building--; }
			foreach (Behaviour b in clone.GetComponentsInChildren<Behaviour>(false)) deferredAwake.Add(b);
			if (building == 0) flushAwake();
			if (original is Component) return map[original];
			return clone;
		}

		static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			string old = sceneForNewObjects;
			sceneForNewObjects = activeScene;
			GameObject go = new GameObject(source.name, source.transform is RectTransform);
			sceneForNewObjects = old;
			go._activeSelf = source._activeSelf;
			go.hideFlags = source.hideFlags;
			map[source] = go;
			Transform t = go.transform;
			Transform st = source.transform;
			copyFields(st, t);
			t._gameObject = go;
			t.children.Clear();
			t._parent = null;
			if (parent != null) {
				t._parent = parent;
				parent.children.Add(t);
			}
			map[st] = t;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)c.cloneShallow();
				copy._gameObject = go;
				Behaviour b = copy as Behaviour;
				if (b != null) {
					b.awoken = false;
					b.started = false;
					b.onEnableCalled = false;
				}
				if (copy is MonoBehaviour) typeof(MonoBehaviour).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(copy, new List<Coroutine>());
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children) cloneTree(child.gameObject, t, map);
			return go;
		}

		static void copyFields(object from, object to) {
			for (Type type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType) {
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly) continue;
					f.SetValue(to, f.GetValue(from));
				}
			}
		}

		/// <summary>
		/// Only fields holding a single Object or an Object[] are pointed into the clone; a List of
		/// objects still refers to the originals, unlike Unity, which also remaps serialized lists.
		/// </summary>
		static void remap(Object clone, Dictionary<Object, Object> map) {
			for (Type type = clone.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType) {
				if (type == typeof(Transform) || type == typeof(MonoBehaviour) || type == typeof(Behaviour)) break;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(clone);
					Object o = v as Object;
					if (o != null && map.ContainsKey(o)) f.SetValue(clone, map[o]);
					else if (v is Object[] && !f.IsInitOnly) {
						Array src = (Array)v;
						Array copy = (Array)src.Clone();
						for (int i = 0; i < copy.Length; i++) {
							Object e = copy.GetValue(i) as Object;
							if (e != null && map.ContainsKey(e)) copy.SetValue(map[e], i);
						}
						f.SetValue(clone, copy);
					}
				}
			}
		}

		// ---- messages

		internal static MethodInfo findMethod(Type type, string name, object arg = null) {
			string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))) {
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message method; an exception is logged and the frame goes on, as in the engine.</summary>
		internal static void call(Behaviour b, string name, object arg = null) {
			if (!(b is MonoBehaviour)) return;
			MethodInfo m = findMethod(b.GetType(), name, arg);
			if (m == null) return;
			try {
				object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
				if (r is IEnumerator && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		// ---- the frame

		static List<Behaviour> liveBehaviours() {
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b != null && b._enabled && !b.destroyed && b.awoken) list.Add(b);
				}
			}
			return list;
		}

		static void each(string message) {
			foreach (Behaviour b in liveBehaviours()) {
				if (b.destroyed || !b._enabled || !b.gameObject.activeInHierarchy) continue;
				if (message != "OnGUI" && !b.started) continue;
				call(b, message);
			}
		}

		/// <summary>One frame in the engine's order.</summary>
		public static void Frame() {
			Time.advance(FrameStep);
			if (onInput != null) onInput();
			foreach (Behaviour b in liveBehaviours()) {
				if (b.started || b.destroyed || !b._enabled || !b.gameObject.activeInHierarchy) continue;
				b.started = true;
				call(b, "Start");
			}
			each("FixedUpdate");
			if (onFixedStep != null) onFixedStep();
			Coroutine.resumeAll(Coroutine.Phase.FixedUpdate);
			each("Update");
			Coroutine.resumeAll(Coroutine.Phase.Update);
			if (onAdvance != null) onAdvance();
			each("LateUpdate");
			each("OnGUI");
			Coroutine.resumeAll(Coroutine.Phase.EndOfFrame);
			foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray()) {
				if (d.Value > Time.time) continue;
				pendingDestroys.Remove(d);
				destroyNow(d.Key);
			}
			SceneManagement.SceneManager.runPendingLoads();
			if (onEndOfFrame != null) onEndOfFrame();
		}

		/// <summary>Runs frames for the given simulated seconds, or until Application.Quit.</summary>
		public static void Run(float seconds) {
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		/// <summary>Ends every object and starts the clock again: a fresh start of the program.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) destroyNow(go);
			objects.Clear();
			pendingDestroys.Clear();
			pendingLoads.Clear();
			deferredAwake.Clear();
			Coroutine.all.Clear();
			quitRequested = false;
			activeScene = "";
			Time.reset();
			PlayerPrefs.reload();
		}

		internal static void quit() {
			// Only OnApplicationQuit runs before the flag is set, with no OnDisable or OnDestroy
			// afterwards, unlike Unity, which tears down the loaded objects when the player quits.
			foreach (Behaviour b in liveBehaviours()) call(b, "OnApplicationQuit");
			quitRequested = true;
		}
	}
}
