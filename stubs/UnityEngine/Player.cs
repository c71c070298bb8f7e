// Stand-in for Unity's player (the host's display and touch): a text player. It prints the Debug.Log lines
// and runs commands from a reader: tree [<path>], tap <path> [<Class>.<method>], drag <path> <dx> <dy> [<onto path>],
// type <path> [<Class>.<method>] <text> (a slider: <0..1>), submit <path> [<Class>.<method>], key <KeyCode>,
// wait <frames>, leave <seconds> (the app in the background), quit. A tap on an object whose colliders are all disabled
// does nothing, as on a phone. Paths are '/'-separated object names from a root (a bare name is looked up anywhere; Name#2 is the second of that name).
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>Loads the scene, then runs the commands until `quit`, Application.Quit or the end of input.</summary>
		public static void Run(string sceneName, TextReader commands, Action sceneLoaded = null)
		{
			Engine.LoadScene(sceneName);
			sceneLoaded?.Invoke();
			string line;
			while (!Engine.quitRequested && (line = commands.ReadLine()) != null) Execute(line);
			// The player leaves the app (the phone's home key; the system ends it then): the scripts hear that it loses focus and pauses.
			Focus(false);
			PlayerPrefs.Save();	// as Unity writes them when the application quits
		}

		/// <summary>Runs one command line.</summary>
		public static void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			Console.WriteLine("> " + line);
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			switch (cmd)
			{
				case "tree": Console.Write(Tree(rest)); break;
				case "wait": Engine.Step(int.TryParse(rest, out int n) ? n : 1); break;
				case "quit": Engine.quitRequested = true; break;
				case "key":
					if (Enum.TryParse(rest, true, out KeyCode key)) { Input.Press(key); Engine.Step(1); }
					else Console.WriteLine("key: unknown KeyCode " + rest);
					break;
				case "tap": Tap(rest); break;
				case "type": Type(rest); break;
				case "drag": Drag(rest); break;
				case "touch": TouchAt(rest); break;
				case "submit": Submit(rest); break;
				case "leave":	// the app goes to the background for that many seconds of the wall clock (no frames run), then comes back
					Focus(false);
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double s) ? s : 1));
					Focus(true);
					Engine.Step(1);
					break;
				default: Console.WriteLine("unknown command: " + cmd); break;
			}
		}

		// The app loses or regains focus: the scripts hear OnApplicationFocus and OnApplicationPause (pause on leaving, resume on coming back).
		static void Focus(bool back)
		{
			foreach (GameObject g in Engine.SceneObjects().ToArray()) Engine.Send(g, back ? "OnApplicationPause" : "OnApplicationFocus", false, SendMessageOptions.DontRequireReceiver);
			foreach (GameObject g in Engine.SceneObjects().ToArray()) Engine.Send(g, back ? "OnApplicationFocus" : "OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The active objects, indented, with label texts and [tap] on objects that take a tap; `tree <path>`:
		/// that object's subtree, adding what sliders and buttons' sprites show (a value, a check box's image).</summary>
		public static string Tree(string path = "")
		{
			var sb = new StringBuilder();
			if (path.Length > 0) { GameObject g = Resolve(path); if (g == null) sb.Append("tree: no object " + path + "\n"); else Print(sb, g, 0, true); }
			else foreach (GameObject r in Engine.Roots()) Print(sb, r, 0);
			return sb.ToString();
		}

		static void Print(StringBuilder sb, GameObject g, int depth, bool detail = false)
		{
			if (!g.activeInHierarchy) return;
			sb.Append(' ', depth * 2).Append(g.name);
			foreach (Component c in g.components)
			{
				if (c is UILabel l) sb.Append(" \"").Append(Escape(l.text)).Append('"');
				if (c is UIInput i) sb.Append(" [input \"").Append(Escape(i.value)).Append("\"]");
			}
			if (Tappable(g)) sb.Append(" [tap]");
			if (detail) foreach (Component c in g.components)
			{
				if (c is UISlider s && !(c is UIScrollBar)) sb.Append(" [value ").Append(s.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
				if (c is UIButton b && !string.IsNullOrEmpty(b.normalSprite)) sb.Append(" [sprite ").Append(b.normalSprite).Append(']');
			}
			sb.Append('\n');
			// Siblings in the order they stand on the screen (top to bottom, left to right), as a grid lays them out.
			foreach (Transform ch in g.tr.children.ToArray().OrderBy(c => -c.localPosition.y).ThenBy(c => c.localPosition.x)) Print(sb, ch.go, depth + 1, detail);
		}

		static string Escape(string s) => (s ?? "").Replace("\n", "\\n");

		static bool Tappable(GameObject g) => !Locked(g) && g.components.Any(c => !c.destroyed && (c is Collider || c is Collider2D || c is UIButton
			|| c.GetType().Name == "UIEventListener" || c.GetType().Name == "UIEventTrigger" || (c is MonoBehaviour && Engine.HasMethod(c.GetType(), "OnClick"))));

		// An object whose colliders are all disabled takes no touch, as on a phone (a screen's input lock).
		static bool Locked(GameObject g)
		{
			var colliders = g.components.Where(c => !c.destroyed && (c is Collider || c is Collider2D)).ToList();
			return colliders.Count > 0 && !colliders.Any(c => c is Collider c3 ? c3.enabled : ((Collider2D)c).enabled);
		}

		/// <summary>An object by path from a root, or a bare name anywhere; null when missing (nothing is created).</summary>
		public static GameObject Resolve(string path)
		{
			string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			var starts = Engine.Roots().Where(g => g.name == parts[0]).ToList();
			if (starts.Count == 0 && !path.StartsWith("/")) starts = Engine.SceneObjects().Where(g => g.name == parts[0]).ToList();
			GameObject found = null;
			foreach (GameObject s in starts.OrderBy(g => g.activeInHierarchy ? 0 : 1))
			{
				Transform t = s.tr;
				foreach (string p in parts.Skip(1))
				{
					// "Name#2": the second child of that name (clones share their name).
					int h = p.LastIndexOf('#'), n = 1;
					string name = h > 0 && int.TryParse(p.Substring(h + 1), out n) && n >= 1 && !t.children.Any(c => c.go.name == p) ? p.Substring(0, h) : p;
					if (name == p) n = 1;
					t = t.children.Where(c => c.go.name == name).OrderBy(c => c.go.activeInHierarchy ? 0 : 1).Skip(n - 1).FirstOrDefault();
					if (t == null) break;
				}
				if (t != null && (found == null || (!found.activeInHierarchy && t.go.activeInHierarchy))) found = t.go;
			}
			return found;
		}

		// The shortest leading part of the text that names an object (paths may hold spaces, like "UI Root").
		static GameObject SplitPath(string text, out string rest)
		{
			if (text.StartsWith("\""))
			{
				int end = text.IndexOf('"', 1);
				if (end > 0) { rest = text.Substring(end + 1).Trim(); return Resolve(text.Substring(1, end - 1)); }
			}
			for (int i = 0; i <= text.Length; i++)
			{
				if (i < text.Length && text[i] != ' ') continue;
				GameObject g = Resolve(text.Substring(0, i));
				if (g != null) { rest = i < text.Length ? text.Substring(i + 1) : ""; return g; }
			}
			rest = "";
			return null;
		}

		static void Tap(string args)
		{
			string wiring = null;
			Match m = Regex.Match(args, @"^(.*\S)\s+([A-Za-z_]\w*)\.([A-Za-z_]\w*)$");
			if (m.Success && Resolve(args) == null) { args = m.Groups[1].Value; wiring = m.Groups[2].Value + "." + m.Groups[3].Value; }
			GameObject g = SplitPath(args, out string left);
			// A wired button that the unwritten scene or prefab holds is made under its nearest existing parent, as Transform.Find does.
			for (int slash = args.LastIndexOf('/'); wiring != null && (g == null || left.Length > 0) && slash > 0; slash = args.LastIndexOf('/', slash - 1))
				if (Resolve(args.Substring(0, slash)) is GameObject parent) { g = parent.transform.Find(args.Substring(slash + 1)).gameObject; left = ""; }
			if (g == null || left.Length > 0) { Console.WriteLine("tap: no object " + args); return; }
			if (!g.activeInHierarchy) { Console.WriteLine("tap: object is not active: " + args); return; }
			if (Locked(g)) { Console.WriteLine("tap: collider is disabled: " + args); return; }
			if (wiring != null)
			{
				string cls = m.Groups[2].Value, method = m.Groups[3].Value;
				MonoBehaviour target = Nearest(g, cls);
				if (target == null) { Console.WriteLine("tap: no " + cls + " in the scene"); return; }
				UIButton button = g.GetComponent<UIButton>();
				if (!button.onClick.Any(d => d.target == target && d.methodName == method))
					EventDelegate.Add(button.onClick, new EventDelegate(target, method));
				// A handler that takes a part (a slot's own button): the wiring passes the part that holds the button.
				foreach (EventDelegate.Parameter p in button.onClick.First(d => d.target == target && d.methodName == method).parameters)
				{
					if (p.obj == null && p.expectedType == typeof(GameObject)) p.obj = g;	// a handler that takes the tapped object
					for (Transform t = g.tr; p.obj == null && t != null && typeof(Component).IsAssignableFrom(p.expectedType); t = t.parentT)
						p.obj = t.go.components.FirstOrDefault(x => p.expectedType.IsInstanceOfType(x) && !x.destroyed);
				}
			}
			Engine.Send(g, "OnClick", null, SendMessageOptions.DontRequireReceiver);
			Engine.Step(1);
		}

		// The component of that class closest to the object: in its own subtree, then in each parent's, then anywhere.
		static MonoBehaviour Nearest(GameObject g, string cls)
		{
			for (Transform t = g.tr; t != null; t = t.parentT)
			{
				MonoBehaviour found = t.go.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(c => c.GetType().Name == cls);
				if (found != null) return found;
			}
			foreach (GameObject r in Engine.Roots())
			{
				MonoBehaviour found = r.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(c => c.GetType().Name == cls);
				if (found != null) return found;
			}
			return null;
		}

		// A touch that presses the object, drags it by (dx, dy) pixels and lets go over another object (or over none), as UICamera
		// sends OnPress, OnDragStart, OnDrag, OnDragEnd (with hoveredObject the object under the touch) and the release.
		static void Drag(string args)
		{
			GameObject g = SplitPath(args, out string rest);
			string[] a = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			if (g == null || a.Length < 2 || !float.TryParse(a[0], System.Globalization.NumberStyles.Float, inv, out float dx)
				|| !float.TryParse(a[1], System.Globalization.NumberStyles.Float, inv, out float dy)) { Console.WriteLine("drag: use drag <path> <dx> <dy> [<onto path>]"); return; }
			GameObject onto = a.Length > 2 ? Resolve(a[2]) : null;
			if (a.Length > 2 && onto == null) { Console.WriteLine("drag: no object " + a[2]); return; }
			Engine.Send(g, "OnPress", true, SendMessageOptions.DontRequireReceiver);
			Engine.Send(g, "OnDragStart", null, SendMessageOptions.DontRequireReceiver);
			Engine.Send(g, "OnDrag", new Vector2(dx, dy), SendMessageOptions.DontRequireReceiver);
			UICamera.hoveredObject = onto;
			Engine.Send(g, "OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
			Engine.Send(g, "OnPress", false, SendMessageOptions.DontRequireReceiver);
			UICamera.hoveredObject = null;
			Engine.Step(1);
		}

		// A finger on the screen over an object (mousePosition there, Mouse0 down for a frame), lifted where it was or over another object.
		static void TouchAt(string args)
		{
			GameObject[] at = args.Split('|').Select(p => Resolve(p.Trim())).ToArray();
			if (at.Contains(null)) { Console.WriteLine("touch: use touch <path>[|<release path>]"); return; }
			Input.mousePosition = at[0].transform.position;	// (screen and world points are the same here)
			Input.Press(KeyCode.Mouse0);
			Engine.Step(1);
			Input.mousePosition = at[at.Length - 1].transform.position;
			Engine.Step(1);
		}

		// The keyboard's done key on an input: runs its onSubmit; `submit <path> <Class>.<method>` stands for the prefab's onSubmit wiring.
		static void Submit(string args)
		{
			Match m = Regex.Match(args, @"^(.*\S)\s+([A-Za-z_]\w*)\.([A-Za-z_]\w*)$");
			GameObject g = Resolve(m.Success ? m.Groups[1].Value : args);
			UIInput input = g == null ? null : g.components.OfType<UIInput>().FirstOrDefault(c => !c.destroyed);
			if (input == null) { Console.WriteLine("submit: no input " + args); return; }
			MonoBehaviour target = m.Success ? Nearest(g, m.Groups[2].Value) : null;
			if (target != null && !input.onSubmit.Any(d => d.target == target && d.methodName == m.Groups[3].Value))
				EventDelegate.Add(input.onSubmit, new EventDelegate(target, m.Groups[3].Value));
			input.Submit();
			Engine.Step(1);
		}

		static void Type(string args)
		{
			GameObject g = SplitPath(args, out string text);
			if (g == null) { Console.WriteLine("type: no object in " + args); return; }
			// A slider (not an input) takes a number 0..1, as a drag to that place sets it.
			UIProgressBar bar = g.components.OfType<UIProgressBar>().FirstOrDefault(c => !c.destroyed);
			UIInput input = bar == null ? g.GetComponent<UIInput>() : null;
			System.Collections.Generic.List<EventDelegate> onChange = bar != null ? bar.onChange : input.onChange;
			// `type <path> <Class>.<method> <text>` stands for the input's onChange wiring in the unwritten prefab.
			Match m = Regex.Match(text, @"^([A-Za-z_]\w*)\.([A-Za-z_]\w*)(?:\s(.*))?$");
			MonoBehaviour target = m.Success ? Nearest(g, m.Groups[1].Value) : null;
			if (target != null && Engine.HasMethod(target.GetType(), m.Groups[2].Value))
			{
				if (!onChange.Any(d => d.target == target && d.methodName == m.Groups[2].Value))
					EventDelegate.Add(onChange, new EventDelegate(target, m.Groups[2].Value));
				text = m.Groups[3].Value;
			}
			if (bar != null) bar.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			else input.value = text;
			Engine.Step(1);
		}
	}
}
