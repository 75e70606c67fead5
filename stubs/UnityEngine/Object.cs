// Stand-in for the Unity engine's Object: the base of everything the engine owns, with its
// rule that a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string _name = string.Empty;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed;
			bool bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) {
			if (other == null) return destroyed;
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0) {
			if (!obj) return;
			Engine.destroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			if (!obj) return;
			Engine.destroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			// This stub moves the root of any object it is given. Unity applies DontDestroyOnLoad
			// only to root objects, or to components on them, and only logs a warning for any
			// other object.
			if (go != null) go.transform.root.gameObject.scene = Engine.DontDestroyScene;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Engine.instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Engine.instantiate(original, null, null, null);
		}

		public static T FindObjectOfType<T>() where T : Object {
			foreach (Object o in Engine.findObjects(typeof(T))) return (T)o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> result = new List<T>();
			foreach (Object o in Engine.findObjects(typeof(T))) result.Add((T)o);
			return result.ToArray();
		}

		internal Object cloneShallow() { return (Object)MemberwiseClone(); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		/// <summary>
		/// The tooltip text is dropped in this stub, while Unity's attribute keeps it in a tooltip
		/// field.
		/// </summary>
		public TooltipAttribute(string tooltip) { }
	}
}
