// Stand-in for Unity's engine: the base object (name, identity, destroyed objects and components made with `new` compare equal to null).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objName;
		internal bool destroyed;

		public virtual string name { get => objName; set => objName = value; }
		public int GetInstanceID() => id;

		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object other ? this == other : o == null && Dead(this);
		// Destroyed, or a component made with `new` (no object holds it): both compare equal to null.
		static bool Dead(Object o) => (object)o == null || o.destroyed || (o is Component c && c.go == null);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyObject(Object obj) => Engine.Destroy(obj, 0f);
		public static void DestroyObject(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj) => Engine.Keep(obj);

		public static Object Instantiate(Object original) => Engine.Instantiate(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Engine.Instantiate(original);
			Transform t = o is GameObject g ? g.transform : o is Component c ? c.transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static Object Instantiate(Object original, Transform parent)
		{
			Object o = Engine.Instantiate(original);
			Transform t = o is GameObject g ? g.transform : o is Component c ? c.transform : null;
			if (t != null) t.SetParent(parent, false);
			return o;
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

		/// <summary>
		/// Only components are searched, so FindObjectOfType&lt;GameObject&gt;() always gives null
		/// in this stub, while Unity's FindObjectOfType can also return a GameObject or any other
		/// object type asked for.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject g in Engine.SceneObjects())
				if (g.activeInHierarchy)
					foreach (Component c in g.components) if (c is T t) return t;
			return null;
		}
	}
}
