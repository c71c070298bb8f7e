// Stand-in for NGUI: EventDelegate (replacement written from the game's calls). A delegate list entry that
// really runs: a plain callback, or a method of a MonoBehaviour found by name (with its parameters' values).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of a method called by name: obj itself, or obj's field/property named by field.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[NonSerialized] public Type expectedType = typeof(void);

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

		public object value
		{
			get
			{
				if (obj == null) return null;
				string name = this.field;
				if (string.IsNullOrEmpty(name)) return obj;
				const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo fi = obj.GetType().GetField(name, f);
				if (fi != null) return fi.GetValue(obj);
				PropertyInfo pi = obj.GetType().GetProperty(name, f);
				return pi != null ? pi.GetValue(obj) : null;
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;
	MethodInfo mMethod;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mCallback != null ? mCallback.Method.Name : mMethodName; } }
	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	/// <summary>The method's parameters (one entry each, to be filled by the caller) when called by name.</summary>
	public Parameter[] parameters
	{
		get { Resolve(); return mParameters ?? (mParameters = new Parameter[0]); }
	}

	void Resolve()
	{
		if (mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(f | BindingFlags.DeclaredOnly))
				if (m.Name == mMethodName) { mMethod = m; break; }
		if (mMethod == null) { Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName); return; }
		ParameterInfo[] ps = mMethod.GetParameters();
		if (mParameters == null || mParameters.Length != ps.Length)
		{
			mParameters = new Parameter[ps.Length];
			for (int i = 0; i < ps.Length; ++i) mParameters[i] = new Parameter();
		}
		for (int i = 0; i < ps.Length; ++i) mParameters[i].expectedType = ps[i].ParameterType;
	}

	/// <summary>Runs the delegate; false when there is nothing (left) to call.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			// Only a destroyed target is refused: a component made with `new` (no object holds it) still runs.
			if (mCallback.Target is UnityEngine.Object owner && owner.destroyed) return false;
			mCallback();
			return true;
		}
		if (mTarget == null) return false;
		Resolve();
		if (mMethod == null) return false;
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; ++i) args[i] = mParameters[i].value;
		try { mMethod.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback cb) return mCallback != null ? mCallback.Equals(cb) : (mTarget == (cb.Target as MonoBehaviour) && mMethodName == cb.Method.Name);
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (mCallback != null || d.mCallback != null) return mCallback != null && mCallback.Equals(d.mCallback);
		return mTarget == d.mTarget && mMethodName == d.mMethodName;
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode(); }

	public override string ToString() { return (mTarget != null ? mTarget.GetType().Name + "." : "") + methodName; }

	/// <summary>Runs every entry; an entry's error is logged and the rest still run; oneShot entries are removed.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null || !list.Contains(del)) continue;
			if (del.oneShot) list.Remove(del);
			try { del.Execute(); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	/// <summary>Adds a copy (sharing parameters already made), so one delegate added to many lists gets its own arguments in each.</summary>
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		EventDelegate copy = new EventDelegate { mTarget = ev.mTarget, mMethodName = ev.mMethodName, mCallback = ev.mCallback, oneShot = oneShot };
		if (ev.mParameters != null) copy.mParameters = (Parameter[])ev.mParameters.Clone();
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		return list.RemoveAll(d => d != null && d.Equals(callback)) > 0;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		return list.RemoveAll(d => d != null && d.Equals(ev)) > 0;
	}
}
