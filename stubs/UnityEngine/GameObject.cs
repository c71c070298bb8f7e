// Stand-in for Unity's engine: game objects, components, the transform tree and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform tr;
		internal bool selfActive = true, template;
		internal string tagName;
		// The template (prefab) that Instantiate copied this object from.
		internal GameObject copyOf;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!template) Engine.Register(this);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public int layer { get; set; }
		// A tag never set answers by the object's name (tags are not written here).
		public string tag { get => tagName ?? "Untagged"; set => tagName = value; }
		public bool CompareTag(string t) => tagName != null ? tagName == t : name == t;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => !template && !destroyed && selfActive && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => AddComponent(type, false);
		// unwritten: a component the unwritten scene or prefab holds, its references filled before Awake.
		internal Component AddComponent(Type type, bool unwritten, int fillDepth = 1)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1 })
					if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			c.unwritten = unwritten;
			components.Add(c);
			if (unwritten) Engine.FillUnwritten(c, fillDepth);
			if (c is MonoBehaviour mb) Engine.Added(mb);
			return c;
		}

		internal static bool Addable(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform) && !t.ContainsGenericParameters;

		// A concrete component that is missing is added (prefab contents are not written here).
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			if (type == typeof(UITweener)) type = typeof(TweenAlpha);	// a tween of the abstract base type: a plain fade
			if (!Addable(type)) return null;
			Component added = Engine.MakeUp(this, type);
			if (added is MonoBehaviour mb) Engine.StartIfSettled(mb);
			return added;
		}
		public Component GetComponent(string type)
		{
			Type t = Engine.FindType(type);
			return t == null ? null : GetComponent(t);
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
			// Tweens asked for where none are held: the unwritten prefab holds one (of the base type: a plain fade).
			if (list.Count == 0 && typeof(UITweener).IsAssignableFrom(typeof(T))) list.Add((T)(object)GetComponent(typeof(T).IsAbstract ? typeof(TweenAlpha) : typeof(T)));
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			if (all.Length > 0) return all[0];
			// When no match is found, this stub adds the component as unwritten to this object
			// itself and returns it, while Unity returns null.
			return Addable(typeof(T)) ? (T)(object)AddComponent(typeof(T), true) : default(T);
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> list)
		{
			if (!inactive && !g.selfActive) return;
			foreach (Component c in g.components) if (c is T t && !c.destroyed) list.Add(t);
			foreach (Transform ch in g.tr.children.ToArray()) Collect(ch.go, inactive, list);
		}

		public void SendMessage(string methodName) => Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, options);

		// A path that is missing is created as empty objects (scene contents are not written here).
		public static GameObject Find(string name) => Engine.FindPath(name, true)?.go;
		/// <summary>
		/// A tag that is not defined gives an empty array here, while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject g in Engine.SceneObjects()) if (g.activeInHierarchy && g.CompareTag(tag)) list.Add(g);
			return list.ToArray();
		}
		public static GameObject FindWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
	}

	public class Component : Object
	{
		internal GameObject go;
		// Made because the game asked for it (GetComponent of a missing one): the unwritten scene or prefab holds it.
		internal bool unwritten;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.CompareTag(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>()
		{
			// The walk up the parents here also returns components on inactive objects, while
			// Unity's GetComponentInParent without includeInactive only returns components on
			// active objects.
			for (Transform t = transform; t != null; t = t.parentT)
				foreach (Component c in t.go.components) if (c is T r && !c.destroyed) return r;
			return default(T);
		}
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get => on;
			set { if (on == value) return; on = value; if (go != null) Engine.Refresh(go); }
		}
		public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;
		internal int startedFrame;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var e = Engine.CallNamed(this, methodName, value) as IEnumerator;
			return e == null ? null : Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.method == methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos, scale = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			for (Transform a = p; a != null; a = a.parentT) if (a == this) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.Reparented(go);
		}
		static float Div(float a, float b) => b == 0f ? a : a / b;

		public int childCount => children.Count;
		// A child past the last one is made, with those before it, as the unwritten prefab holds them (named by index).
		public Transform GetChild(int index)
		{
			while (index >= children.Count && index >= 0) Engine.NewChild(this, children.Count.ToString());
			return children[index];
		}
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public int GetSiblingIndex() => parentT == null ? Engine.Roots().IndexOf(go) : parentT.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place in this stub, while Unity reorders the scene's root
			// objects.
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
		// A missing child on the path is created (prefab contents are not written here).
		public Transform Find(string path) => path.StartsWith("/") ? Engine.FindPath(path, true) : Engine.FindUnder(this, path, true);
		public Transform FindChild(string path) => Find(path);
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.parent = null; }

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		public Vector3 localScale { get => scale; set => scale = value; }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => parentT == null ? localPos : parentT.TransformPoint(localPos);
			set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRot : parentT.rotation * localRot;
			set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale);
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRot * Vector3.Scale(scale, p) + localPos;
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
		}
		public void Rotate(Vector3 euler) => localRot = localRot * Quaternion.Euler(euler);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Translate(Vector3 v) => position = position + rotation * v;
	}
}
