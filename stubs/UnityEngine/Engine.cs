// Stand-in for Unity's player loop: object registry, lifecycle messages, coroutines, the frame clock,
// destroy at frame end, scene loading by name, Instantiate and the rules for unwritten scene/prefab contents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		static readonly List<Task> work = new List<Task>();
		static string pendingScene;
		static bool pendingAdditive;
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		const int FillDepth = 4;	// a scene's window, its panel, the panel's selection list and that list's own parts
		static Component sceneManager;

		class Invocation { public MonoBehaviour mb; public string name; public float at, repeat; }

		/// <summary>Name of the scene loaded last.</summary>
		public static string sceneName { get; private set; }
		public static int frameCount { get; private set; }
		public static bool quitRequested { get; internal set; }

		internal static void Register(GameObject g) => objects.Add(g);
		internal static List<GameObject> SceneObjects() => objects;
		public static List<GameObject> Roots() => objects.Where(g => g.tr.parentT == null).ToList();

		/// <summary>Background work (an HTTP request) that the next frame waits for, so runs do not depend on timing.</summary>
		public static void TrackWork(Task task) { lock (work) work.Add(task); }

		// ---- frames ----

		/// <summary>Runs the given number of frames.</summary>
		public static void Step(int frames)
		{
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		static void Frame()
		{
			frameCount++;
			float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			Time.Advance(dt);
			Task[] waiting;
			lock (work) { waiting = work.ToArray(); work.Clear(); }
			if (waiting.Length > 0) { try { Task.WaitAll(waiting, TimeSpan.FromSeconds(60)); } catch (AggregateException) { /* a failed request reports its own error */ } }
			Input.BeginFrame();
			bool any;
			do
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.started && mb.live && !mb.destroyed) { mb.started = true; mb.startedFrame = frameCount; any = true; starting++; try { Call(mb, "Start", null); } finally { starting--; } }
			} while (any);
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && mb.live && !mb.destroyed) Call(mb, "Update", null);
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && mb.live && !mb.destroyed) Call(mb, "LateUpdate", null);
			RunCoroutines(true);
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				BuildScene(s, pendingAdditive);
				foreach (AsyncOperation op in pendingOps) op.done = true;
				pendingOps.Clear();
			}
			Input.EndFrame();
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo Method(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.ContainsGenericParameters);
				if (found != null) break;
			}
			return methods[(type, name, args)] = found;
		}

		internal static bool HasMethod(Type type, string name) => Method(type, name, 0) != null || Method(type, name, 1) != null;

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) when (makingUp != null && m.Name == "Awake") { makingUp.Add((mb, e.InnerException ?? e)); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// A message method (private ones too); one that returns IEnumerator runs as a coroutine.
		static void Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = value != null ? Method(mb.GetType(), name, 1) : null;
			object[] args = null;
			if (m != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) args = new[] { value };
			else m = Method(mb.GetType(), name, 0);
			if (m == null) return;
			if (Invoke(mb, m, args) is IEnumerator e) StartCoroutine(mb, e, null);
		}

		internal static object CallNamed(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Method(mb.GetType(), name, 1);
			if (m != null && (value != null || Method(mb.GetType(), name, 0) == null))
			{
				Type p = m.GetParameters()[0].ParameterType;
				return Invoke(mb, m, new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) });
			}
			m = Method(mb.GetType(), name, 0);
			if (m == null) { Debug.LogError("Method " + mb.GetType().Name + "." + name + " not found"); return null; }
			return Invoke(mb, m, null);
		}

		internal static void Send(GameObject g, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (g.activeInHierarchy)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && HasMethod(mb.GetType(), name)) { received = true; Call(mb, name, value); }
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// A part that a lookup finds missing (GetComponent) is made up as the unwritten prefab would hold it.
		// A prefab holds only parts that can wake in it: one whose Awake throws is left out, and the lookup finds none.
		static List<(MonoBehaviour mb, Exception e)> makingUp;
		// A game part with a prefab of its own (its class loads `…/<Class>`) is held by the copies of the prefabs its class
		// loads: a copy of another prefab holds none (a list's remove button among its icons).
		static readonly Dictionary<(Type, string), bool> loadsNamed = new Dictionary<(Type, string), bool>();
		static bool LoadsNamed(Type t, string name) => loadsNamed.TryGetValue((t, name), out bool l) ? l : loadsNamed[(t, name)] = Loads(t, s => s.EndsWith("/" + name));
		internal static Component MakeUp(GameObject g, Type type)
		{
			if (g.copyOf != null && type.Assembly != stubs && LoadsNamed(type, type.Name) && !LoadsNamed(type, g.copyOf.name)) return null;
			var outer = makingUp;
			makingUp = new List<(MonoBehaviour, Exception)>();
			Component c;
			List<(MonoBehaviour mb, Exception e)> failed;
			try { c = g.AddComponent(type, true); }
			finally { failed = makingUp; makingUp = outer; }
			foreach (var f in failed)
				if (f.mb != c) Debug.LogException(f.e);
				else Debug.Log("(left out: " + type.Name + " under " + g.name + ", which cannot wake here: " + f.e.Message + ")");
			if (!failed.Any(f => f.mb == c)) return c;
			StopCoroutines((MonoBehaviour)c, x => true);
			behaviours.Remove((MonoBehaviour)c);
			c.destroyed = true;
			g.components.Remove(c);
			return null;
		}

		// ---- lifecycle ----

		internal static void Added(MonoBehaviour mb)
		{
			behaviours.Add(mb);
			if (mb.go.activeInHierarchy) Sync(mb);
		}

		// A component of the unwritten scene found under objects that started in an earlier frame has
		// been there as long as they have: it has run its Start too.
		// One found by another's Start was there at load as well: it has run its Start before (the
		// scene's managers start last).
		static int starting;
		internal static void StartIfSettled(MonoBehaviour mb)
		{
			if (mb.started || !mb.live || mb.destroyed) return;
			if (starting > 0)
			{
				mb.started = true;
				mb.startedFrame = frameCount;
				Call(mb, "Start", null);
				return;
			}
			for (Transform t = mb.transform.parent; t != null; t = t.parent)
				foreach (Component c in t.go.components)
					if (c is MonoBehaviour o && o.started && o.startedFrame < frameCount)
					{
						mb.started = true;
						mb.startedFrame = frameCount;
						Call(mb, "Start", null);
						return;
					}
		}

		internal static void Reparented(GameObject g) => Refresh(g);

		// Brings each behaviour of the tree in line with its object's state: Awake, OnEnable, OnDisable.
		internal static void Refresh(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Sync(mb);
			foreach (Transform ch in g.tr.children.ToArray()) Refresh(ch.go);
		}

		static void Sync(MonoBehaviour mb)
		{
			if (mb.go.activeInHierarchy && !mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
			bool want = mb.go.activeInHierarchy && mb.enabled && !mb.destroyed;
			if (want && !mb.live) { mb.live = true; Call(mb, "OnEnable", null); }
			else if (!want && mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
			if (!mb.go.activeInHierarchy) StopCoroutines(mb, c => true);
		}

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed || IsTemplate(obj)) return;
			destroys.Add((obj, Time.time + t));
		}

		static bool IsTemplate(Object obj) => (obj as GameObject ?? (obj as Component)?.go)?.template == true;

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Component c in g.components.ToArray()) if (!(c is Transform)) Kill(c);
				foreach (Transform ch in g.tr.children.ToArray()) DestroyNow(ch.go);
				g.tr.parentT?.children.Remove(g.tr);
				g.tr.parentT = null;
				g.destroyed = g.tr.destroyed = true;
				objects.Remove(g);
				kept.Remove(g);
			}
			else if (obj is Transform t) DestroyNow(t.go);
			else if (obj is Component c) { Kill(c); c.go.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
				if (mb.awoken) Call(mb, "OnDestroy", null);
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		internal static void Keep(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.go;
			if (g != null) kept.Add(g.tr.root.go);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string method)
		{
			if (e == null) return null;
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, root = e, method = method };
			c.stack.Push(e);
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)mb && !c.done && which(c)) c.done = true;
		}

		static void Resume(Coroutine c)
		{
			c.wait = null;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; break; }
				if (c.done) break;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.yieldFrame = frameCount;
				c.yieldTime = Time.time;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || c.yieldFrame >= frameCount) return false;
			switch (c.wait)
			{
				case WaitForSeconds w: return Time.time >= c.yieldTime + w.seconds - 1e-5f;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.done;
				default: return true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				bool ready;
				try { ready = Ready(c, endOfFrame); }
				catch (Exception e) { Debug.LogException(e); c.done = true; continue; }
				if (ready) Resume(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Invoke ----

		internal static void Invoke(MonoBehaviour mb, string name, float time, float repeat) =>
			invokes.Add(new Invocation { mb = mb, name = name, at = Time.time + time, repeat = repeat });
		internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
		internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Any(i => i.mb == (object)mb && i.name == name);

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > Time.time + 1e-5f || !invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
				if (!i.mb.destroyed) CallNamed(i.mb, i.name, null);
			}
		}

		// ---- types ----

		static Type[] allTypes;
		static int assemblyCount;
		static Type[] AllTypes()
		{
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			if (!asms.Any(a => a.GetName().Name == "Assembly-CSharp"))
			{
				try { Assembly.Load("Assembly-CSharp"); asms = AppDomain.CurrentDomain.GetAssemblies(); }
				catch (Exception e) { if (allTypes == null) Console.WriteLine("[engine] game assembly not loaded: " + e.Message); }
			}
			if (allTypes != null && asms.Length == assemblyCount) return allTypes;
			assemblyCount = asms.Length;
			var list = new List<Type>();
			foreach (Assembly a in asms)
			{
				if (a.IsDynamic) continue;
				try { list.AddRange(a.GetTypes()); }
				catch (ReflectionTypeLoadException e) { list.AddRange(e.Types.Where(t => t != null)); }
			}
			return allTypes = list.ToArray();
		}

		/// <summary>A type by its full name (or UnityEngine type by short name) from any loaded assembly.</summary>
		public static Type FindType(string name)
		{
			Type[] types = AllTypes();
			return types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.FullName == "UnityEngine." + name);
		}

		static Type FindBehaviourType(string name) =>
			AllTypes().FirstOrDefault(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));

		// ---- finding objects by path ----

		internal static Transform FindPath(string path, bool create)
		{
			string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			GameObject start = null;
			if (path.StartsWith("/"))
				start = objects.FirstOrDefault(g => g.tr.parentT == null && g.name == parts[0]);
			else
			{
				start = objects.FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy);
				if (start == null && objects.Any(g => g.name == parts[0])) return null;
			}
			if (start == null)
			{
				if (!create) return null;
				start = new GameObject(parts[0]);
			}
			return parts.Length == 1 ? start.tr : FindUnder(start.tr, string.Join("/", parts.Skip(1)), create);
		}

		internal static Transform FindUnder(Transform t, string path, bool create)
		{
			foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				Transform next = t.children.FirstOrDefault(c => c.go.name == part);
				if (next == null)
				{
					if (!create) return null;
					next = NewChild(t, part);
				}
				t = next;
			}
			return t;
		}

		internal static Transform NewChild(Transform parent, string name)
		{
			var g = new GameObject(name, true);
			g.tr.parentT = parent;
			parent.children.Add(g.tr);
			if (!parent.go.template) GoLive(g);
			return g.tr;
		}

		static void GoLive(params GameObject[] roots)
		{
			foreach (GameObject r in roots) Untemplate(r);
			foreach (GameObject r in roots) Refresh(r);
		}

		static void Untemplate(GameObject g)
		{
			g.template = false;
			Register(g);
			foreach (Transform ch in g.tr.children) Untemplate(ch.go);
		}

		// ---- scenes ----

		/// <summary>Loads a scene now (destroys what is not kept, builds its roots).</summary>
		public static void LoadScene(string name) => BuildScene(name, false);

		internal static AsyncOperation RequestScene(string name, bool additive = false)
		{
			pendingScene = name;
			pendingAdditive = additive;
			var op = new AsyncOperation();
			pendingOps.Add(op);
			return op;
		}

		// Scenes whose manager is not named after them, as their scene file holds it: the manager's class, its object's
		// name (where the game's AppMgr.getSceneBaseManager looks for it) and a flag it sets.
		static readonly Dictionary<string, (string type, string obj, string flag)> sceneManagers = new Dictionary<string, (string, string, string)>
		{
			["BlackTitle"] = ("TitleMgr", null, "AutoNextSceneFlag"),	// the title's black screen: logs in at once
			["TutorialAssetDownload"] = ("TutorialAssetDownloadMgr", "AssetDownloadMgr", null),
			["HomeTutorial"] = ("HomeTutorialMgr", "HomeMgr", null),
		};

		// Parts that a scene holds beside its manager, as its scene file holds them (each scene's tutorial part, which
		// removes itself once the tutorial is cleared): the part's class and a reference of it wired to a manager's field
		// beyond what the rules fill.
		static readonly Dictionary<string, (string type, string field, string from)> sceneParts = new Dictionary<string, (string, string, string)>
		{
			["Battle"] = ("BattleStepTutorial", null, null),
			["CharacterDetail"] = ("CharacterDetailTutorial", null, null),
			["CharacterList"] = ("CharacterListTutorial", "m_CharacterGrid", "listGrid"),
			["HomeTutorial"] = ("HomeTutorial", null, null),
			["MemoryList"] = ("MemoryListTutorial", null, null),
			["TeamOrganize"] = ("TeamOrganizeTutorial", null, null),
			["Training"] = ("TrainingTutorial", null, null),
		};

		// Prefab contents that the code tells apart only by their values (no rule can stand for those): the position tweens
		// that an object held in a field (<class>.<field>) holds, each one's duration and start.
		static readonly Dictionary<string, (float duration, Vector3 from)[]> heldTweens = new Dictionary<string, (float, Vector3)[]>
		{
			["TouchActionGauge.gaugeTweenObj"] = new[] { (0.2f, Vector3.zero), (0.5f, Vector3.zero), (0.5f, new Vector3(0f, -10f, 0f)) },	// a gauge's shake, SUPER and GREAT level-ups
		};
		// The widths of widgets held in fields (<class>.<field>) that a screen uses as its prefab drew them: the touch gauge's
		// zones, which a practice never sizes (a great zone inside a wider success zone).
		static readonly Dictionary<string, int> heldWidths = new Dictionary<string, int>
		{
			["TouchActionGauge.gaugeSuccessSprite"] = 300,
			["TouchActionGauge.gaugeGreatSprite"] = 150,
		};

		// Fields (<class>.<field>) that hold a part the prefab has elsewhere than a child named after the field: the footer's
		// buttons, which its Awake finds under "Object/" by the names its tap handler tells apart, and its team menu.
		static readonly Dictionary<string, string> heldPaths = new Dictionary<string, string>
		{
			["Footer.HomeBtn"] = "Object/HomeBtn", ["Footer.TrainingBtn"] = "Object/TrainingBtn", ["Footer.TeamBtn"] = "Object/TeamOrganizeBtn",
			["Footer.LeagueBtn"] = "Object/LeagueBtn", ["Footer.GashaBtn"] = "Object/GashaBtn", ["Footer.ShopBtn"] = "Object/ShopBtn",
			["Footer.GuildBtn"] = "Object/GuildBtn", ["Footer.TeamMenu"] = "TeamOrganizeMenu",
		};

		// What an unwritten prefab holds beyond the rules where the code relies on it (a row's slots, tweens told apart by
		// their values, a saved value, a wiring), by the class of a part (or a class it derives from): run as the part is
		// made up or copied, once its references are filled, before it wakes.
		static readonly Dictionary<string, Action<Component>> prefabContent = new Dictionary<string, Action<Component>>
		{
			["ActionSelectSupport"] = c => Children(c.go, "CharaList", 3),	// the three support slots
			["TrainingCharaSelectWindow"] = c => Children(c.go, "Member", 9),	// the nine member slots
			// a window's fade: played forward it shows the window, backward it hides it
			["TweenWindow"] = c => { if (((IList)Value(c, "ShowTweens")).Count + ((IList)Value(c, "HideTweens")).Count == 0) ((IList)Value(c, "ShowTweens")).Add(HeldTween<TweenAlpha>(c.go, 0.2f, t => (t.from, t.to) = (0f, 1f))); },
			// the card's flip: out to 90 degrees, then in from 270 to 360
			["RollMemory"] = c => { GameObject g = (GameObject)Value(c, "memoryParent"); if (!g.components.Any(x => x is TweenRotation)) { HeldTween<TweenRotation>(g, 0.2f, t => (t.from, t.to) = (Vector3.zero, new Vector3(0f, 90f, 0f))); HeldTween<TweenRotation>(g, 0.2f, t => (t.from, t.to) = (new Vector3(0f, 270f, 0f), new Vector3(0f, 360f, 0f))); } },
			// the slide: in from the left to its place, out from its place to the right
			["ScrollFade"] = c => { GameObject g = FindUnder(c.go.tr, "ScrollFade", true).go; if (!g.components.Any(x => x is TweenPosition)) { HeldTween<TweenPosition>(g, 0.3f, t => (t.from, t.to) = (new Vector3(-720f, 0f, 0f), Vector3.zero)); HeldTween<TweenPosition>(g, 0.3f, t => (t.from, t.to) = (Vector3.zero, new Vector3(720f, 0f, 0f))); } },
			// the popup's opening, saved playing
			["LoginBonusPopUp"] = c => { if (!c.go.components.Any(x => x is TweenScale)) HeldTween<TweenScale>(c.go, 0.2f, t => (t.from, t.to) = (Vector3.zero, Vector3.one), true); },
			// the first skill panel's zoom, whose end starts the second
			["BondsLvUPWindow"] = c => { GameObject g = (GameObject)Value(c, "skillTweenFirstObj"); if (!g.components.Any(x => x is TweenScale)) HeldTween<TweenScale>(g, 0.3f, t => (t.from, t.to) = (Vector3.zero, Vector3.one)); },
			// the log button first shows the log (the player's handler then plays it in)
			["StoryPlayer"] = c => { GameObject log = ((Component)Value(c, "textLog")).go; EventDelegate.Add(FindUnder(((Component)Value(c, "textBox")).go.tr, "logButton", true).go.GetComponent<UIButton>().onClick, () => log.SetActive(true)); },
			// the name input shows its text on the board's name label
			["MemoryBoard"] = c => ((UIInput)Value(c, "boardNameInput")).label = (UILabel)Value(c, "boardNameLabel"),
			// the footer's seven buttons run its tap handler
			["Footer"] = c => { foreach (string b in new[] { "HomeBtn", "TrainingBtn", "TeamBtn", "LeagueBtn", "GashaBtn", "ShopBtn", "GuildBtn" }) EventDelegate.Add(((UIButton)Value(c, b)).onClick, new EventDelegate((MonoBehaviour)c, "tapBtn")); },
			["MyGrid"] = c => { if ((int)Value(c, "columnLimit") == 0) c.GetType().GetField("columnLimit").SetValue(c, 5); },	// five icons a row
			// a card's bottles: one for each of its three scratch positions, holding that position's id (1 to 3)
			["GashaScratch"] = c =>
			{
				IList bottles = (IList)Value(c, "bottles");
				for (int i = 0; i < 3; i++)
				{
					if (i == bottles.Count) bottles.Add(PrefabPart(FindUnder(c.go.tr, "bottles" + i, true).go, bottles.GetType().GetGenericArguments()[0], 1));
					bottles[i].GetType().GetField("rewardId").SetValue(bottles[i], i + 1);
				}
			},
		};

		static object Value(Component c, string field) => c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c);
		static void Children(GameObject g, string row, int n) { for (int i = 0; i < n; i++) FindUnder(g.tr, row + "/" + i, true); }
		// A tween the prefab holds on the object: still until the code plays it, or playing from the start.
		static T HeldTween<T>(GameObject g, float duration, Action<T> ends, bool playing = false) where T : UITweener
		{
			var t = (T)g.AddComponent(typeof(T), false);
			ends(t);
			(t.duration, t.enabled) = (duration, playing);
			return t;
		}

		static void BuildScene(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject r in Roots()) if (!kept.Contains(r)) DestroyNow(r);
				destroys.RemoveAll(d => d.obj.destroyed);
				sceneName = name;
			}
			var ui = new GameObject("UI Root", true);
			AddByName(ui, "UIRoot");
			var cam = new GameObject("Camera", true);
			cam.tr.parentT = ui.tr;
			ui.tr.children.Add(cam.tr);
			cam.AddComponent<Camera>();
			AddByName(cam, "UICamera");
			Type mgrType = FindBehaviourType(name + "Mgr");
			sceneManagers.TryGetValue(name, out var other);
			if (mgrType == null && other.type != null) mgrType = FindBehaviourType(other.type);
			if (mgrType == null) { GoLive(ui); return; }
			var mgr = new GameObject(other.obj ?? mgrType.Name, true);
			sceneManager = mgr.AddComponent(mgrType);
			if (other.flag != null) mgrType.GetField(other.flag).SetValue(sceneManager, true);
			Fill(sceneManager, 1);
			GameObject part = null;
			if (sceneParts.TryGetValue(name, out var held) && FindBehaviourType(held.type) is Type partType)
			{
				part = new GameObject(partType.Name, true);
				Component p = part.AddComponent(partType);
				if (held.field != null) partType.GetField(held.field).SetValue(p, mgrType.GetField(held.from).GetValue(sceneManager));
				Fill(p, 1);
			}
			GoLive(part == null ? new[] { ui, mgr } : new[] { ui, mgr, part });
		}

		static void AddByName(GameObject g, string typeName)
		{
			Type t = FindType(typeName);
			if (t != null && GameObject.Addable(t)) g.AddComponent(t);
		}

		// ---- Resources ----

		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		// Prefabs saved with their root inactive (shown by the code when it needs them), and assets that are no prefab.
		static readonly HashSet<string> savedInactive = new HashSet<string> { "Prefab/Common/CircleLoading" };
		static readonly Dictionary<string, Type> assetTypes = new Dictionary<string, Type> { ["Material/RadarChart"] = typeof(Material) };

		// A template named after the path holding the component asked for and, where the last segment
		// names a MonoBehaviour class, that one; other asset types are blank placeholders.
		internal static Object Load(string path, Type type)
		{
			if (type == typeof(Object) && assetTypes.TryGetValue(path, out Type held)) type = held;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (!assets.TryGetValue(path, out Object o) || o.destroyed)
				{
					var g = new GameObject(last, true) { selfActive = !savedInactive.Contains(path) };
					Type named = FindBehaviourType(last);
					// A class that loads the prefab of its own name itself is the prefab's player, not its part.
					if (named != null && named.Name == last && !Loads(named, s => s == path)) g.AddComponent(named);
					assets[path] = o = g;
				}
				var go = (GameObject)o;
				return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
			}
			string key = path + "|" + type.FullName;
			if (!assets.TryGetValue(key, out Object a))
			{
				if (type.IsAbstract) return null;
				a = (Object)Activator.CreateInstance(type, true);
				a.name = last;
				assets[key] = a;
			}
			return a;
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, f.GetValue(original));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var made = new List<(Component from, Component to)>();
			GameObject root = CopyTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			root.copyOf = src.copyOf ?? src;
			root.tr.localPosition = src.tr.position;
			root.tr.localRotation = src.tr.rotation;
			foreach (var (from, to) in made) CopySerialized(from, to, map);
			foreach (var (from, to) in made) Fill(to, 1);
			GoLive(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> made)
		{
			var d = new GameObject(s.name, true) { selfActive = s.selfActive, tagName = s.tagName, layer = s.layer };
			map[s] = d;
			map[s.tr] = d.tr;
			d.tr.localPosition = s.tr.localPosition;
			d.tr.localRotation = s.tr.localRotation;
			d.tr.localScale = s.tr.localScale;
			if (parent != null) { d.tr.parentT = parent; parent.children.Add(d.tr); }
			foreach (Component c in s.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = d;
				d.components.Add(n);
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				if (n is MonoBehaviour mb) behaviours.Add(mb);
				map[c] = n;
				made.Add((c, n));
			}
			foreach (Transform ch in s.tr.children) CopyTree(ch.go, d.tr, map, made);
			return d;
		}

		// Unity's serialization rule: public or [SerializeField] fields, not [NonSerialized].
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						yield return f;
		}

		static readonly object Skip = new object();

		static void CopySerialized(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object v = CloneValue(f.GetValue(from), f.FieldType, map, 0);
				if (v != Skip) f.SetValue(to, v);
			}
		}

		static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (depth > 6 || v is Delegate) return Skip;
			if (v is Array arr)
			{
				var na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { object e = CloneValue(arr.GetValue(i), t.GetElementType(), map, depth + 1); na.SetValue(e == Skip ? null : e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CloneValue(e, t.GetGenericArguments()[0], map, depth + 1); nl.Add(c == Skip ? null : c); }
				return nl;
			}
			if (t.IsSerializable && !(v is IDictionary) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in SerializedFields(t))
				{
					object c = CloneValue(f.GetValue(v), f.FieldType, map, depth + 1);
					if (c != Skip) f.SetValue(n, c);
				}
				return n;
			}
			return Skip;
		}

		// ---- filling unwritten serialized references ----

		static readonly Assembly stubs = typeof(Engine).Assembly;

		// Null serialized references (Component or GameObject type) of a game component made by a scene
		// load, Instantiate or GetComponent (a missing one) get new children named after the field, a few levels deep. A field that
		// the game's code assigns itself is left alone: the scene or prefab wires only the others.
		// Null strings, arrays, lists and serializable classes become empty ones, as Unity's loading makes them.
		internal static void FillUnwritten(Component c, int depth) => Fill(c, depth);

		static void Fill(Component c, int depth)
		{
			if (c == null || depth > FillDepth) return;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.DeclaringType.Assembly == stubs) continue;
				object cur = f.GetValue(c);
				// A list that its field initialiser leaves empty, or an array of its length left all null, that the code never fills
				// is the prefab's (Unity loads that in its place).
				bool prefabList = cur is IList l && (f.FieldType.IsArray ? l.Count > 0 && l.Cast<object>().All(x => x == null) : l.Count == 0) && !Filled(f);
				if (cur != null && !(cur is Object co && co.destroyed) && !prefabList) continue;
				Type ft = f.FieldType == typeof(UIBasicSprite) ? typeof(UISprite) : f.FieldType;	// a sprite of the abstract base type: a plain sprite
				if (ft == typeof(UITweener)) ft = typeof(TweenAlpha);	// a tween of the abstract base type: a plain fade
				// A row the prefab holds: an array or list of components or objects (or records of them) that the game's code
				// never makes, assigns or adds to (a page's counters, a state's colours, one tween for each team, a panel's
				// week tabs, a set's log lines, an effect's timed tweens) stands in the unwritten prefab with elements, children
				// named <field><i>: as many as the code reads at constant indices (the highest such index + 1), at least two.
				bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
				Type et = ft.IsArray ? ft.GetElementType() : list ? ft.GetGenericArguments()[0] : null;
				if (et != null && PrefabHeld(et) && (prefabList || !Assigned(f) && !Filled(f)))
				{
					Array a = Array.CreateInstance(et, prefabList && ft.IsArray ? ((Array)cur).Length : RowCount(f));
					for (int i = 0; i < a.Length; i++) a.SetValue(PrefabPart(FindUnder(c.go.tr, f.Name + i, true).go, et, depth), i);
					f.SetValue(c, list ? Activator.CreateInstance(ft, a) : a);
					continue;
				}
				// A row of slots that the prefab sets up, one of each kind (a list of game parts whose class has a kind, an enum
				// of its own that the code never sets): one slot for each value of the kind; another row of that part in the
				// same prefab holds those same slots (a deck's frames, and the same frames in the panel that plays them).
				if (list && et.Assembly != stubs && typeof(Component).IsAssignableFrom(et) && !Assigned(f) && SlotKind(et) is FieldInfo kind)
				{
					f.SetValue(c, Activator.CreateInstance(ft, Slots(c, f, et, kind, depth)));
					continue;
				}
				object blank = Blank(ft, 0);
				if (blank != null) { f.SetValue(c, blank); continue; }
				if (ft != typeof(GameObject) && ft != typeof(Transform) && !GameObject.Addable(ft)) continue;
				if (Assigned(f)) continue;
				// A reference to the scene's manager type is the scene's manager (parts wired to the scene's owner).
				if (sceneManager != null && !sceneManager.destroyed && ft.IsInstanceOfType(sceneManager)) { f.SetValue(c, sceneManager); continue; }
				// A reference to a game type that a parent holds is that parent's (a part wired to its owner).
				if (ft.Assembly != stubs && typeof(Component).IsAssignableFrom(ft) && Owner(c.go.tr.parentT, ft) is Component owner) { f.SetValue(c, owner); continue; }
				// A part's one collider that the code never handles as an object of its own (never reads its gameObject or
				// transform) is the collider on the part's own object (where NGUI prefabs hold a widget's collider).
				if (typeof(Collider).IsAssignableFrom(ft) && !ObjectRead(f) && SerializedFields(c.GetType()).Count(x => typeof(Collider).IsAssignableFrom(x.FieldType)) == 1)
				{
					f.SetValue(c, c.go.components.FirstOrDefault(x => ft.IsInstanceOfType(x) && !x.destroyed) ?? c.go.AddComponent(ft, true, depth + 1));
					continue;
				}
				// A part the prefab holds elsewhere stands there; one whose parent the code hides or moves (field.transform.parent) stands under a holder of its own, not on its owner.
				string key = c.GetType().Name + "." + f.Name;
				Transform child = FindUnder(c.go.tr, heldPaths.TryGetValue(key, out string at) ? at : (ParentHandled(f) ? f.Name + "Holder/" : "") + f.Name, true);
				if (heldTweens.TryGetValue(key, out var tweens) && child.go.components.Count(x => x is TweenPosition) == 0)
					foreach (var (duration, from) in tweens)
					{
						var tp = (TweenPosition)child.go.AddComponent(typeof(TweenPosition), true, depth + 1);
						(tp.duration, tp.from, tp.enabled) = (duration, from, false);
					}
				if (ft == typeof(GameObject)) f.SetValue(c, child.go);
				else if (ft == typeof(Transform)) f.SetValue(c, child);
				else
				{
					Component existing = child.go.components.FirstOrDefault(x => ft.IsInstanceOfType(x));
					// A part made here has its own references filled before its Awake.
					Component added = existing ?? child.go.AddComponent(ft, true, depth + 1);
					f.SetValue(c, added);
					if (existing == null && added is UIWidget w && heldWidths.TryGetValue(key, out int width)) w.width = width;
					// A tween a script holds is the script's to play: the prefab holds it disabled; one that the code never
					// plays and waits for from its Awake or Start (adds to its onFinished) is the prefab's opening tween, playing.
					if (existing == null && added is UITweener tween && !Opening(f)) tween.enabled = false;
					// One whose end's coordinates the code reads (a gauge's marker, measured against its end) holds a path.
					if (existing == null && added is TweenPosition path && PathRead(f)) path.across = true;
				}
			}
			for (Type t = c.GetType(); t != null && t.Assembly != stubs; t = t.BaseType)
				if (prefabContent.TryGetValue(t.Name, out Action<Component> held)) held(c);
		}

		// (A game part whose class has a kind of its own is a row of slots, below.)
		static bool PrefabHeld(Type t) => t == typeof(GameObject) || t == typeof(Transform) || typeof(UITweener).IsAssignableFrom(t) || typeof(UIWidget).IsAssignableFrom(t)
			|| GameObject.Addable(t) && (t.Assembly == stubs || SlotKind(t) == null)
			|| (t.IsClass && t.IsSerializable && t.Assembly != stubs && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t)
				&& SerializedFields(t).Any(x => x.FieldType != t && PrefabHeld(x.FieldType)));

		// One entry of such a row on its object: the object, its part, or a record whose parts are there.
		static object PrefabPart(GameObject g, Type t, int depth)
		{
			if (t == typeof(GameObject)) return g;
			if (typeof(Component).IsAssignableFrom(t))
				return g.components.FirstOrDefault(x => t.IsInstanceOfType(x))
					?? g.AddComponent(typeof(UIWidget).IsAssignableFrom(t) && t.IsAbstract ? typeof(UISprite) : t.IsAbstract ? typeof(TweenAlpha) : t, true, Math.Min(depth + 1, FillDepth));
			object r = Blank(t, 0);
			if (r != null) foreach (FieldInfo rf in SerializedFields(t)) if (rf.GetValue(r) == null && PrefabHeld(rf.FieldType)) rf.SetValue(r, PrefabPart(g, rf.FieldType, depth));
			return r;
		}

		static readonly List<Component> slots = new List<Component>();

		static FieldInfo SlotKind(Type t)
		{
			FieldInfo[] kinds = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(x => x.FieldType.IsEnum && x.FieldType.DeclaringType == t && !Assigned(x)).ToArray();
			return kinds.Length == 1 ? kinds[0] : null;
		}

		static Array Slots(Component c, FieldInfo f, Type et, FieldInfo kind, int depth)
		{
			Transform root = c.go.tr;
			while (root.parentT != null) root = root.parentT;
			slots.RemoveAll(s => s.destroyed);
			Component[] made = slots.Where(s => et.IsInstanceOfType(s) && s.go.tr.IsChildOf(root)).ToArray();
			Array values = Enum.GetValues(kind.FieldType);
			Array a = Array.CreateInstance(et, made.Length > 0 ? made.Length : values.Length);
			for (int i = 0; i < a.Length; i++)
			{
				if (made.Length > 0)
				{
					// Slots that a part inside this one made first stand in the outer row (the one the screen shows).
					if (made.All(m => m.go.tr.IsChildOf(c.go.tr))) { made[i].go.tr.parent = c.go.tr; made[i].go.name = f.Name + i; }
					a.SetValue(made[i], i);
					continue;
				}
				Component s = FindUnder(c.go.tr, f.Name + i, true).go.AddComponent(et, true, Math.Min(depth + 1, FillDepth));
				kind.SetValue(s, values.GetValue(i));
				slots.Add(s);
				a.SetValue(s, i);
			}
			return a;
		}

		static object Blank(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(Gradient) || t == typeof(AnimationCurve)) return Activator.CreateInstance(t);
			if (depth > 2 || !t.IsClass || t.IsAbstract || !t.IsSerializable || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
				|| t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System")
				|| t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			object o = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in SerializedFields(t))
				if (f.GetValue(o) == null) { object b = Blank(f.FieldType, depth + 1); if (b != null) f.SetValue(o, b); }
			return o;
		}

		// Fields stored to anywhere in their module's code (stfld), found by reading the IL once.
		static readonly Dictionary<Module, HashSet<int>> stored = new Dictionary<Module, HashSet<int>>();
		static Dictionary<short, OpCode> opcodes;

		static Component Owner(Transform t, Type type)
		{
			for (; t != null; t = t.parentT)
				foreach (Component x in t.go.components) if (type.IsInstanceOfType(x) && !x.destroyed) return x;
			return null;
		}

		static bool Assigned(FieldInfo f)
		{
			if (!stored.TryGetValue(f.Module, out HashSet<int> set)) stored[f.Module] = set = StoredFields(f.Module);
			return set.Contains(f.MetadataToken);
		}

		// Fields that the code fills: stored outside the constructors (field initialisers), or lists that the code adds to.
		static readonly Dictionary<Module, HashSet<int>> filled = new Dictionary<Module, HashSet<int>>();
		// For each array or list field, one more than the highest constant index the code reads from it.
		static readonly Dictionary<Module, Dictionary<int, int>> rowHigh = new Dictionary<Module, Dictionary<int, int>>();
		// Rows that the code reads at an index it counts, never asking their length; one of records (a result screen's frames)
		// holds ten, a screenful.
		static readonly Dictionary<Module, HashSet<int>> rowCounted = new Dictionary<Module, HashSet<int>>();
		static int RowCount(FieldInfo f)
		{
			if (!stored.ContainsKey(f.Module)) Assigned(f);
			Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			return Math.Max(rowCounted[f.Module].Contains(f.MetadataToken) && !typeof(Object).IsAssignableFrom(et) ? 10 : 2, rowHigh[f.Module].GetValueOrDefault(f.MetadataToken));
		}
		static readonly HashSet<(Module, int)> tweenStarts = new HashSet<(Module, int)>(), tweenPlays = new HashSet<(Module, int)>();
		// Tweens whose end point's coordinates the code reads (where it is measured against its end): the prefab gave them a path.
		static readonly HashSet<(Module, int)> tweenPaths = new HashSet<(Module, int)>();
		static bool PathRead(FieldInfo f) => Found(tweenPaths, f);
		// Fields whose gameObject or transform the code reads (a part it handles as an object of its own).
		static readonly HashSet<(Module, int)> objectsRead = new HashSet<(Module, int)>();
		static bool ObjectRead(FieldInfo f) => Found(objectsRead, f);
		// Fields whose parent the code hides, moves or destroys (field.transform.parent).
		static readonly HashSet<(Module, int)> parentsHandled = new HashSet<(Module, int)>();
		static bool ParentHandled(FieldInfo f) => Found(parentsHandled, f);
		static bool Opening(FieldInfo f) => Found(tweenStarts, f) && !tweenPlays.Contains((f.Module, f.MetadataToken));
		// Whether the scan of the field's module put the field in the set.
		static bool Found(HashSet<(Module, int)> set, FieldInfo f)
		{
			if (!stored.ContainsKey(f.Module)) Assigned(f);
			return set.Contains((f.Module, f.MetadataToken));
		}
		static bool Filled(FieldInfo f)
		{
			if (!stored.ContainsKey(f.Module)) Assigned(f);
			return filled[f.Module].Contains(f.MetadataToken);
		}

		// Whether a class's own code names such a path (ldstr of it).
		static bool Loads(Type t, Func<string, bool> path)
		{
			opcodes ??= typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static).Select(x => (OpCode)x.GetValue(null)).ToDictionary(o => o.Value);
			foreach (MethodBase m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				byte[] il;
				try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { continue; }
				for (int i = 0; il != null && i < il.Length;)
				{
					short code = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
					i += il[i] == 0xFE ? 2 : 1;
					if (!opcodes.TryGetValue(code, out OpCode op)) break;
					if (op == OpCodes.Ldstr && i + 4 <= il.Length)
						try { if (path(m.Module.ResolveString(BitConverter.ToInt32(il, i)))) return true; } catch (Exception) { }
					i += op.OperandType switch
					{
						OperandType.InlineNone => 0,
						OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
						OperandType.InlineVar => 2,
						OperandType.InlineI8 or OperandType.InlineR => 8,
						OperandType.InlineSwitch => 4 + 4 * (i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0),
						_ => 4,
					};
				}
			}
			return false;
		}

		static HashSet<int> StoredFields(Module module)
		{
			opcodes ??= typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static).Select(x => (OpCode)x.GetValue(null)).ToDictionary(o => o.Value);
			var set = new HashSet<int>();
			var fills = filled[module] = new HashSet<int>();
			rowHigh[module] = new Dictionary<int, int>();
			rowCounted[module] = new HashSet<int>();
			Type[] types;
			try { types = module.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Type t in types)
				foreach (MethodBase m in t.GetMethods(all).Cast<MethodBase>().Concat(t.GetConstructors(all)))
				{
					byte[] il;
					try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { continue; }
					if (il == null) continue;
					OpCode prev = OpCodes.Nop;
					Type[] targs = t.IsGenericType ? t.GetGenericArguments() : null, margs = m.IsGenericMethod ? m.GetGenericArguments() : null;
					var read = new List<(int token, Type type)>();
					// An element read at a constant index: the field loaded two instructions back, the constant one back.
					int rowField = 0, rowIndex = -1, step = 9;
					bool toParent = false;
					int parentOf = 0;
					HashSet<int> counted = new HashSet<int>(), bounded = new HashSet<int>();
					for (int i = 0; i < il.Length;)
					{
						short code = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
						i += il[i] == 0xFE ? 2 : 1;
						if (!opcodes.TryGetValue(code, out OpCode op)) break;
						// Storing null (a field initialiser "= null") wires nothing.
						bool storesNull = prev == OpCodes.Ldnull;
						prev = op;
						step++;
						if (step == 2 && read.Count > 0 && read[^1].type != null && typeof(UITweener).IsAssignableFrom(read[^1].type) && Field(module, read[^1].token) is FieldInfo tw)
						{
							(op != OpCodes.Ldfld || Field(module, BitConverter.ToInt32(il, i))?.Name != "onFinished" ? tweenPlays : m.Name is "Awake" or "Start" ? tweenStarts : new HashSet<(Module, int)>()).Add((tw.Module, tw.MetadataToken));
							if (op == OpCodes.Ldflda && Field(module, BitConverter.ToInt32(il, i))?.Name == "to") tweenPaths.Add((tw.Module, tw.MetadataToken));
						}
						if (step == 2 && read.Count > 0 && (op == OpCodes.Call || op == OpCodes.Callvirt) && Called(module, il, i, targs, margs)?.Name is "get_gameObject" or "get_transform")
							objectsRead.Add((module, read[^1].token));
						// The field's parent (only its gameObject and transform read between the field and get_parent), hidden, moved or
						// destroyed: the next call that is no getter, constructor or operator is SetActive, a position or scale set, or a destroy.
						if (step >= 2 && (toParent || parentOf != 0) && read.Count > 0)
						{
							string name = op == OpCodes.Call || op == OpCodes.Callvirt ? Called(module, il, i, targs, margs)?.Name : null;
							if (toParent && name == "get_parent") parentOf = read[^1].token;
							else if (parentOf != 0 && name != null && !name.StartsWith("get_") && !name.StartsWith("op_") && name != ".ctor")
							{
								if (name is "SetActive" or "set_localPosition" or "set_localScale" or "set_position" or "Destroy" or "DestroyImmediate") parentsHandled.Add((module, parentOf));
								parentOf = 0;
							}
							toParent = toParent && name is "get_gameObject" or "get_transform";
						}
						if (step == 2 && op.Name.StartsWith("ldc.i4"))
							rowIndex = op == OpCodes.Ldc_I4_S ? (sbyte)il[i] : op == OpCodes.Ldc_I4 ? BitConverter.ToInt32(il, i) : op == OpCodes.Ldc_I4_M1 ? -1 : op.Value - OpCodes.Ldc_I4_0.Value;
						// A row read at an index of a kind (an argument of an enum type) holds one element for each value of the kind.
						else if (step == 2 && EnumArg(m, op, il, i) is Type kind) rowIndex = Enum.GetValues(kind).Length - 1;
						else if (step == 3 && rowIndex >= 0 && (op.Name.StartsWith("ldelem") || (op == OpCodes.Call || op == OpCodes.Callvirt) && Called(module, il, i, targs, margs)?.Name == "get_Item"))
							rowHigh[module][rowField] = Math.Max(rowHigh[module].GetValueOrDefault(rowField), rowIndex + 1);
						else if (rowIndex < 0 && read.Count > 0 && (op.Name.StartsWith("ldelem") ? read.FindLast(x => x.type != null && x.type.IsArray) : (op == OpCodes.Call || op == OpCodes.Callvirt)
							&& Called(module, il, i, targs, margs) is MethodBase get && get.Name == "get_Item" ? read.FindLast(x => x.type == get.DeclaringType) : default) is var (row, rowType) && rowType != null)
							counted.Add(row);
						if (step == 2 && (op == OpCodes.Ldlen || (op == OpCodes.Call || op == OpCodes.Callvirt) && Called(module, il, i, targs, margs)?.Name == "get_Count")) bounded.Add(rowField);
						if ((op == OpCodes.Stfld && !storesNull || op == OpCodes.Ldfld) && i + 4 <= il.Length)
						{
							int token = BitConverter.ToInt32(il, i);
							FieldInfo r = null;
							try { r = module.ResolveField(token, targs, margs); if (r.Module == module && ((token >> 24) == 0x0A || op == OpCodes.Ldfld)) token = r.MetadataToken; }
							catch (Exception) { }
							if (op == OpCodes.Ldfld) { read.Add((token, r?.FieldType)); rowField = token; rowIndex = -1; step = 1; toParent = true; }
							else { set.Add(BitConverter.ToInt32(il, i)); set.Add(token); if (!(m is ConstructorInfo)) fills.Add(token); }
						}
						// An array's entry set: the last array field loaded is the one set.
						if (op == OpCodes.Stelem_Ref || op == OpCodes.Stelem)
							for (int k = read.Count - 1; k >= 0; k--) if (read[k].type != null && read[k].type.IsArray) { fills.Add(read[k].token); break; }
						// A list added to: the last field loaded of the list's type is the one the call adds to.
						if ((op == OpCodes.Call || op == OpCodes.Callvirt) && read.Count > 0 && Called(module, il, i, targs, margs) is MethodBase called
							&& called.DeclaringType.IsGenericType && called.DeclaringType.GetGenericTypeDefinition() == typeof(List<>) && called.Name is "Add" or "Insert" or "AddRange" or "InsertRange")
							for (int k = read.Count - 1; k >= 0; k--) if (read[k].type == called.DeclaringType) { fills.Add(read[k].token); break; }
						switch (op.OperandType)
						{
							case OperandType.InlineNone: break;
							case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: i += 1; break;
							case OperandType.InlineVar: i += 2; break;
							case OperandType.InlineI8: case OperandType.InlineR: i += 8; break;
							case OperandType.InlineSwitch: i += 4 + 4 * (i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0); break;
							default: i += 4; break;
						}
					}
					// (An index that the row's own length bounds is the code walking what the row holds.)
					rowCounted[module].UnionWith(counted.Except(bounded));
				}
			return set;
		}

		static Type EnumArg(MethodBase m, OpCode op, byte[] il, int i)
		{
			int n = op == OpCodes.Ldarg_S ? il[i] : op == OpCodes.Ldarg ? BitConverter.ToUInt16(il, i) : op.Value >= OpCodes.Ldarg_0.Value && op.Value <= OpCodes.Ldarg_3.Value ? op.Value - OpCodes.Ldarg_0.Value : -1;
			if (n >= 0 && !m.IsStatic) n--;
			ParameterInfo[] ps = n >= 0 ? m.GetParameters() : null;
			return ps != null && n < ps.Length && ps[n].ParameterType.IsEnum ? ps[n].ParameterType : null;
		}

		static FieldInfo Field(Module module, int token)
		{
			try { return module.ResolveField(token); }
			catch (Exception) { return null; }
		}

		static MethodBase Called(Module module, byte[] il, int i, Type[] targs, Type[] margs)
		{
			try { return i + 4 <= il.Length ? module.ResolveMethod(BitConverter.ToInt32(il, i), targs, margs) : null; }
			catch (Exception) { return null; }
		}
	}
}
