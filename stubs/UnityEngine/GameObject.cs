// Stand-in for the Unity engine's GameObject: a named object in a scene's hierarchy that holds
// components and can be switched on and off.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool _activeSelf = true;
		internal string scene;
		public HideFlags hideFlags;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components) {
			this.name = name;
			scene = Engine.sceneForNewObjects;
			addComponentInternal(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
			Engine.register(this);
			foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		internal GameObject(string name, bool rectTransform) {
			this.name = name;
			scene = Engine.sceneForNewObjects;
			addComponentInternal(rectTransform ? typeof(RectTransform) : typeof(Transform));
			Engine.register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy {
			get {
				if (destroyed || !_activeSelf) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.activationChanged(this, now);
		}

		public Component AddComponent(Type type) {
			// A RectTransform takes the place of the plain Transform, as in the engine.
			if (type == typeof(RectTransform) && !(transform is RectTransform)) {
				Transform old = transform;
				RectTransform rt = (RectTransform)Activator.CreateInstance(type, true);
				rt._gameObject = this;
				rt.localPosition = old.localPosition;
				rt.localRotation = old.localRotation;
				rt.localScale = old.localScale;
				rt._parent = old._parent;
				rt.children.AddRange(old.children);
				foreach (Transform child in old.children) child._parent = rt;
				if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
				components[0] = rt;
				return rt;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			}
			Component c = addComponentInternal(type);
			Engine.componentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component addComponentInternal(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			c.name = name;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() {
			List<T> result = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> result = new List<T>();
			collect(this, result, includeInactive);
			return result.ToArray();
		}

		static void collect<T>(GameObject go, List<T> result, bool includeInactive) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (!c.destroyed && c is T) result.Add((T)(object)c);
			foreach (Transform child in go.transform.children) collect(child.gameObject, result, includeInactive);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name) {
			string[] path = name.Split('/');
			foreach (GameObject go in Engine.allObjects()) {
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--) {
					t = t.parent;
					match = t != null && (path[i].Length == 0 || t.name == path[i]);
				}
				if (match) return go;
			}
			return null;
		}

		/// <summary>Calls the named method on every component that has it; an IEnumerator method starts as a coroutine.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			// Unlike Unity, which sends no message to an inactive object, this stub calls the
			// method on each MonoBehaviour whether or not the object is active in the hierarchy.
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || c.destroyed) continue;
				MethodInfo m = Engine.findMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
				if (r is System.Collections.IEnumerator) mb.StartCoroutine((System.Collections.IEnumerator)r);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[Flags]
	public enum HideFlags { HideInHierarchy = 1 }
}
