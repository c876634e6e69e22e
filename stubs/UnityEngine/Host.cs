// A stand-in for the game engine: the host that plays the scenes, runs the frames and takes typed input.
//
// Scenes: Host.RegisterScene(name, build) stores a builder; Host.LoadScene(name) (what
// SceneManager.LoadScene calls) ends every live scene object and runs the builder, at the end of the
// current frame or at once when no frame is running. While a builder runs, new GameObjects and
// AddComponent make live objects whose Awake waits until the builder returns (so it can set the
// inspector fields first); then Awake runs for them in creation order. Start comes before an
// object's first Update. GameObject.NewPrefab(name) makes a template outside the scene.
//
// A frame: posted actions, Start for new behaviours, FixedUpdate (per Time.fixedDeltaTime), Update,
// destroys, OnGUI (behaviours in order of GUI.depth, back to front), destroys, a pending scene load.
//
// Commands, one a line (blank lines and lines starting with # are skipped):
//   frames N            run N frames
//   wait SECONDS        run SECONDS * 60 frames (game time)
//   screen              print the controls the last frame drew, one a line, to Host.Out:
//                       Kind (x,y,w,h) "text" [image "name"] [on|off] [tooltip "..."] [depth N];
//                       text fields numbered (TextField#1, TextArea#2, PasswordField#3),
//                       toolbar and grid items listed with the selected one marked *.
//                       Rects are screen pixels with the origin at the TOP-LEFT (GUI coordinates),
//                       after groups, windows and GUI.matrix; controls clipped away by their group
//                       are left out.
//                       Then the live uGUI controls (UnityEngine.UI), in hierarchy order, without rects:
//                       UI.InputField#N "text" name "object" (numbered on after the IMGUI text fields),
//                       UI.Toggle "label" on|off, UI.Button "label", UI.Text "text" (a Text under a
//                       Button or Toggle is its label).
//   click TEXT          click the first button, toggle, toolbar or grid item of the last frame whose
//                       text (as printed, else without rich-text tags), else tooltip, else image
//                       name is TEXT; else the first uGUI Button (invoking onClick) or Toggle (flipping
//                       it) whose label is TEXT
//   clickat X Y         left click at a screen point, TOP-LEFT origin (as `screen` prints): the
//                       control the engine hands the click to answers (lowest depth, first drawn)
//                       if it is drawn again (same kind and texts) in the frame of the release
//   mouse X Y left|right  click at a screen point, BOTTOM-LEFT origin exactly as
//                       Input.mousePosition (Y = 1080 - the GUI y); as in the engine, either
//                       button also reaches the control there, as clickat does
//   hover X Y           move the mouse to X Y (BOTTOM-LEFT origin, as mouse) and run one frame
//   field N TEXT        type TEXT into text field N of the last frame, IMGUI or uGUI (replaces its text)
//   key KEY             press KEY (a KeyCode name): GetKeyDown, GetKey and a KeyDown event in one
//                       frame, GetKeyUp and a KeyUp event in the next
//   down KEY / up KEY   hold / release a key (LeftShift, LeftControl...)
//   set Type.member VALUE  set a field or property (public or not) of the first live component of
//                       that type, or a static one of any type (bool, int, float, string, enum)
//   quit                end the loop (no OnApplicationQuit)
// TEXT may be written in double quotes (for an empty text or outer spaces). A click presses the button
// in one frame and releases it in the next (where the control answers, as in the engine). Every input
// command then runs one more frame, so a following `screen` shows the result. The mouse starts outside
// the window, at (-100,-100), and stays where a command left it. Errors and the log go to standard error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		const int Awake = 0, Start = 1, FixedUpdate = 2, Update = 3, OnGUI = 4, OnApplicationQuit = 5;
		static readonly string[] callbackNames = { "Awake", "Start", "FixedUpdate", "Update", "OnGUI", "OnApplicationQuit" };
		static readonly Dictionary<Type, MethodInfo[]> callbackMethods = new Dictionary<Type, MethodInfo[]>();

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Component> deferred = new List<Component>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Queue<Action> posted = new Queue<Action>();
		internal static string activeScene = "";
		static string pendingScene;
		static bool inFrame;
		static bool building;
		static bool quitting;

		public static TextWriter Out = Console.Out;

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void LoadScene(string name)
		{
			if (inFrame)
			{
				pendingScene = name;
			}
			else
			{
				DoLoad(name);
			}
		}

		// Thread-safe: a runs on the main thread at the start of the next frame.
		public static void Post(Action a)
		{
			lock (posted)
			{
				posted.Enqueue(a);
			}
		}

		public static void Reset()
		{
			Unload();
			activeScene = "";
			pendingScene = null;
			inFrame = false;
			building = false;
			quitting = false;
			lock (posted)
			{
				posted.Clear();
			}
			Input.ResetInputAxes();
			Input.released.Clear();
			Input.mouse = Input.Away;
			Event.frameEvent = new Event();
			GUI.frame = new List<GUI.Drawn>();
			GUI.last = new List<GUI.Drawn>();
			GUI.click = null;
			GUI.press = null;
			GUIUtility.hotControl = 0;
			GUI.typeField = 0;
			Time.Reset();
			Random.Reseed();
			PlayerPrefs.Forget();
		}

		public static void Run(TextReader input)
		{
			string line;
			while (!quitting && (line = input.ReadLine()) != null)
			{
				if (!Execute(line))
				{
					break;
				}
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !quitting; i++)
			{
				Frame();
			}
		}

		public static string ScreenText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GUI.Drawn d in GUI.last)
			{
				if (d.Shown)
				{
					sb.Append(GUI.Describe(d)).Append('\n');
				}
			}
			return sb.Append(UI.Controls.Screen(FieldCount())).ToString();
		}

		// One command; false when the loop must end.
		public static bool Execute(string commandLine)
		{
			string line = (commandLine ?? "").Trim();
			if (quitting)
			{
				return false;
			}
			if (line.Length == 0 || line[0] == '#')
			{
				return true;
			}
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (cmd)
				{
					case "quit":
						return false;
					case "frames":
						Frames(int.Parse(args[0], CultureInfo.InvariantCulture));
						break;
					case "wait":
						Frames((int)Math.Round(double.Parse(args[0], CultureInfo.InvariantCulture) * 60.0));
						break;
					case "screen":
						Out.Write(ScreenText());
						Out.Flush();
						break;
					case "click":
						ClickText(Unquote(rest));
						break;
					case "clickat":
						ClickAt(new Vector2(Number(args[0]), Number(args[1])), 0);
						break;
					case "mouse":
						ClickAt(new Vector2(Number(args[0]), Screen.height - Number(args[1])), args.Length > 2 && args[2] == "right" ? 1 : 0);
						break;
					case "hover":
						Input.mouse = new Vector3(Number(args[0]), Number(args[1]), 0f);
						Step(new Action[] { null });
						break;
					case "field":
						TypeInto(int.Parse(args[0], CultureInfo.InvariantCulture), Unquote(rest.Substring(args[0].Length).TrimStart()));
						break;
					case "key":
						KeyCode k = Input.Parse(args[0]);
						Step(() => Press(k), () => Release(k));
						break;
					case "down":
						KeyCode kd = Input.Parse(args[0]);
						Step(() => Press(kd));
						break;
					case "up":
						KeyCode ku = Input.Parse(args[0]);
						Step(() => Release(ku));
						break;
					case "set":
						Set(args[0], Unquote(rest.Substring(args[0].Length).TrimStart()));
						break;
					default:
						Console.Error.WriteLine("unknown command: " + line);
						break;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("bad command: " + line + " (" + e.Message + ")");
			}
			return !quitting;
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		static string Unquote(string s)
		{
			return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
		}

		// Runs one frame per input step, each step applied just before its frame, then one more frame.
		static void Step(params Action[] steps)
		{
			foreach (Action s in steps)
			{
				if (quitting)
				{
					return;
				}
				Event.frameEvent = new Event();
				if (s != null)
				{
					s();
				}
				Frame();
			}
			Frames(1);
		}

		static void Press(KeyCode k)
		{
			Input.held.Add(k);
			Input.pressed.Add(k);
			Event.frameEvent.type = EventType.KeyDown;
			Event.frameEvent.keyCode = k;
		}

		static void Release(KeyCode k)
		{
			Input.held.Remove(k);
			Input.released.Add(k);
			Event.frameEvent.type = EventType.KeyUp;
			Event.frameEvent.keyCode = k;
		}

		static void Click(int button, GUI.Target target)
		{
			Step(() =>
			{
				Input.buttonHeld[button] = true;
				Input.buttonDown[button] = true;
				Event.frameEvent.type = EventType.MouseDown;
				Event.frameEvent.button = button;
				GUI.press = target;
			}, () =>
			{
				Input.buttonHeld[button] = false;
				Input.buttonUp[button] = true;
				Event.frameEvent.type = EventType.MouseUp;
				Event.frameEvent.button = button;
				GUI.click = target;
			});
		}

		// The first answering control whose text (as printed, or without rich-text tags), else tooltip,
		// else image name is the text; toolbar and grid items count as controls of their own.
		static void ClickText(string text)
		{
			Func<GUI.Drawn, string>[] keys = { d => d.Text, d => GUI.Plain(d.Text), d => d.Tip, d => d.Image };
			for (int k = 0; k < keys.Length; k++)
			{
				foreach (GUI.Drawn d in GUI.last)
				{
					if (!d.Interactive || !d.Shown)
					{
						continue;
					}
					Vector2 point = new Vector2(d.Rect.x + d.Rect.width / 2f, d.Rect.y + d.Rect.height / 2f);
					int item = -1;
					if (d.Items != null)
					{
						for (int i = 0; i < d.Items.Length && item < 0 && k < 2; i++)
						{
							if (Matches(k == 0 ? d.Items[i] : GUI.Plain(d.Items[i]), text))
							{
								item = i;
							}
						}
						if (item < 0)
						{
							continue;
						}
						int cols = Math.Max(1, Math.Min(d.Columns, d.Items.Length)), rows = (d.Items.Length + cols - 1) / cols;
						point = new Vector2(d.Rect.x + (item % cols + 0.5f) * d.Rect.width / cols, d.Rect.y + (item / cols + 0.5f) * d.Rect.height / rows);
					}
					else if (!Matches(keys[k](d), text))
					{
						continue;
					}
					Input.mouse = new Vector3(point.x, Screen.height - point.y, 0f);
					Click(0, new GUI.Target { Ident = d.Ident, Ordinal = d.Ordinal, Item = item, Point = point });
					return;
				}
			}
			foreach (Behaviour b in UI.Controls.Live())
			{
				if ((b is UI.Button || b is UI.Toggle) && Matches(UI.Controls.Label(b), text))
				{
					Step(() => UI.Controls.Press(b));
					return;
				}
			}
			Console.Error.WriteLine("click: no control \"" + text + "\" on the screen");
		}

		static bool Matches(string s, string text)
		{
			return s.Length > 0 && (s == text || GUI.Printed(s) == text);
		}

		// point: screen pixels, top-left origin.
		static void ClickAt(Vector2 point, int button)
		{
			Input.mouse = new Vector3(point.x, Screen.height - point.y, 0f);
			GUI.Drawn hit = null;
			foreach (GUI.Drawn d in GUI.last)
			{
				if (d.Interactive && d.Shown && d.Visible.Contains(point) && (hit == null || d.Depth < hit.Depth))
				{
					hit = d;
				}
			}
			Click(button, hit == null ? null : new GUI.Target { Ident = hit.Ident, Ordinal = hit.Ordinal, Point = point });
		}

		static void TypeInto(int field, string text)
		{
			bool found = false;
			foreach (GUI.Drawn d in GUI.last)
			{
				found |= d.Field == field && d.Shown;
			}
			UI.InputField input = found ? null : UI.Controls.Field(field - FieldCount());
			if (input != null)
			{
				Step(() => input.text = text);
				return;
			}
			if (!found)
			{
				Console.Error.WriteLine("field: no text field " + field + " on the screen");
			}
			Step(() =>
			{
				GUI.typeField = field;
				GUI.typeText = text;
			});
		}

		static int FieldCount()
		{
			int n = 0;
			foreach (GUI.Drawn d in GUI.last)
			{
				n = Math.Max(n, d.Field);
			}
			return n;
		}

		// What the inspector does: a member of the first live component of the type, or a static one.
		static void Set(string target, string value)
		{
			int dot = target.LastIndexOf('.');
			string typeName = target.Substring(0, Math.Max(0, dot)), memberName = target.Substring(dot + 1);
			Type type = FindType(typeName);
			if (type == null)
			{
				Console.Error.WriteLine("set: no type " + typeName);
				return;
			}
			for (Type t = type; t != null; t = t.BaseType)
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(memberName, all);
				PropertyInfo p = f == null ? t.GetProperty(memberName, all) : null;
				if (f == null && (p == null || !p.CanWrite))
				{
					continue;
				}
				bool isStatic = f != null ? f.IsStatic : p.GetSetMethod(true).IsStatic;
				object owner = null;
				if (!isStatic)
				{
					foreach (Component c in components)
					{
						if (type.IsInstanceOfType(c))
						{
							owner = c;
							break;
						}
					}
					if (owner == null)
					{
						Console.Error.WriteLine("set: no live " + typeName);
						return;
					}
				}
				object v = Convert(value, f != null ? f.FieldType : p.PropertyType);
				if (f != null)
				{
					f.SetValue(owner, v);
				}
				else
				{
					p.SetValue(owner, v, null);
				}
				return;
			}
			Console.Error.WriteLine("set: " + typeName + " has no member " + memberName);
		}

		// A component type by full or plain name, else any type by that name (for a static member).
		static Type FindType(string name)
		{
			Type other = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.FullName == name || t.Name == name))
					{
						if (typeof(Component).IsAssignableFrom(t))
						{
							return t;
						}
						other = other ?? t;
					}
				}
			}
			return other;
		}

		static object Convert(string value, Type type)
		{
			if (type == typeof(string))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, value, true);
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		static void Frame()
		{
			inFrame = true;
			Time.frames++;
			for (;;)
			{
				Action a;
				lock (posted)
				{
					if (posted.Count == 0)
					{
						break;
					}
					a = posted.Dequeue();
				}
				try
				{
					a();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (Runs(b) && !b.started)
				{
					b.started = true;
					Call(b, Start);
				}
			}
			Time.fixedDue += Time.deltaTime;
			while (Time.fixedDue >= Time.fixedDeltaTime - 1e-5f)
			{
				Time.fixedDue -= Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (Runs(b) && b.started)
					{
						Call(b, FixedUpdate);
					}
				}
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (Runs(b) && b.started)
				{
					Call(b, Update);
				}
			}
			Flush();
			GUI.BeginFrame();
			List<MonoBehaviour> gui = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (Methods(b.GetType())[OnGUI] != null)
				{
					gui.Add(b);
				}
			}
			// Back to front by the depth each behaviour set last time (stable for equal depths).
			MonoBehaviour[] ordered = gui.ToArray();
			int[] keys = new int[ordered.Length];
			for (int i = 0; i < ordered.Length; i++)
			{
				keys[i] = -ordered[i].guiDepth * 100000 + i;
			}
			Array.Sort(keys, ordered);
			foreach (MonoBehaviour b in ordered)
			{
				if (Runs(b) && b.started)
				{
					GUI.BeginBehaviour(b.guiDepth);
					Call(b, OnGUI);
					b.guiDepth = GUI.depth;
				}
			}
			GUI.BeginBehaviour(0);
			GUI.EndFrame();
			Flush();
			Event.frameEvent = new Event();
			Input.EndFrame();
			inFrame = false;
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				DoLoad(s);
			}
		}

		static MonoBehaviour[] Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in components)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null)
				{
					list.Add(b);
				}
			}
			return list.ToArray();
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.go.live && !b.go.dying && b.go.activeInHierarchy;
		}

		static MethodInfo[] Methods(Type type)
		{
			MethodInfo[] m;
			if (!callbackMethods.TryGetValue(type, out m))
			{
				m = new MethodInfo[callbackNames.Length];
				for (int i = 0; i < m.Length; i++)
				{
					for (Type t = type; t != null && t != typeof(MonoBehaviour) && m[i] == null; t = t.BaseType)
					{
						MethodInfo mi = t.GetMethod(callbackNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
						if (mi != null && mi.ReturnType == typeof(void))
						{
							m[i] = mi;
						}
					}
				}
				callbackMethods[type] = m;
			}
			return m;
		}

		// The engine's callbacks, found by name on the behaviour (public or not); an exception is
		// logged and the frame goes on, as in the engine.
		static void Call(MonoBehaviour b, int callback)
		{
			if (b.callbacks == null)
			{
				MethodInfo[] m = Methods(b.GetType());
				b.callbacks = new Action[m.Length];
				for (int i = 0; i < m.Length; i++)
				{
					if (m[i] != null)
					{
						b.callbacks[i] = (Action)Delegate.CreateDelegate(typeof(Action), b, m[i]);
					}
				}
			}
			Action a = b.callbacks[callback];
			if (a != null)
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.awoken && !b.destroyed && b.go.live && b.go.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, Awake);
			}
		}

		static void DoLoad(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
				return;
			}
			Unload();
			activeScene = name;
			building = true;
			try
			{
				build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				building = false;
			}
			Component[] waking = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in waking)
			{
				Wake(c);
			}
		}

		static void Unload()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				go.live = false;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			components.Clear();
			deferred.Clear();
			doomed.Clear();
		}

		internal static void RegisterObject(GameObject go)
		{
			go.live = true;
			objects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!(c is Transform))
			{
				components.Add(c);
			}
			WakeOrDefer(c);
		}

		// Awake now, or once the scene builder has returned.
		static void WakeOrDefer(Component c)
		{
			if (building)
			{
				deferred.Add(c);
			}
			else
			{
				Wake(c);
			}
		}

		// The object and everything under it, in hierarchy order.
		static List<GameObject> Tree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform child in go.tr.children)
			{
				list.AddRange(Tree(child.gameObject));
			}
			return list;
		}

		// A fresh clone: every object of it joins the scene, then Awake runs (or waits for the builder).
		internal static void RegisterTree(GameObject root)
		{
			foreach (GameObject go in Tree(root))
			{
				RegisterObject(go);
				foreach (Component c in go.components)
				{
					if (!(c is Transform))
					{
						components.Add(c);
					}
				}
			}
			AwakeTree(root);
		}

		internal static void AwakeTree(GameObject root)
		{
			foreach (GameObject go in Tree(root))
			{
				foreach (Component c in go.components.ToArray())
				{
					WakeOrDefer(c);
				}
			}
		}

		// A live object parented to a template becomes part of the template.
		internal static void MakePrefab(GameObject root)
		{
			foreach (GameObject go in Tree(root))
			{
				go.isPrefab = true;
				go.live = false;
				objects.Remove(go);
				foreach (Component c in go.components)
				{
					components.Remove(c);
					deferred.Remove(c);
				}
			}
		}

		internal static void QueueDestroy(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (GameObject g in Tree(go))
				{
					g.dying = true;
				}
			}
			doomed.Add(o);
		}

		static void Flush()
		{
			Object[] list = doomed.ToArray();
			doomed.Clear();
			foreach (Object o in list)
			{
				GameObject go = o as GameObject;
				Component comp = o as Component;
				if (go != null)
				{
					if (go.tr.parentTransform != null)
					{
						go.tr.parentTransform.children.Remove(go.tr);
					}
					foreach (GameObject g in Tree(go))
					{
						g.destroyed = true;
						g.live = false;
						objects.Remove(g);
						foreach (Component c in g.components)
						{
							c.destroyed = true;
							components.Remove(c);
						}
					}
				}
				else if (comp != null && !(comp is Transform))
				{
					comp.gameObject.components.Remove(comp);
					components.Remove(comp);
					comp.destroyed = true;
				}
				else if (comp == null)
				{
					o.destroyed = true;
				}
			}
		}

		internal static IEnumerable<Component> LiveComponents()
		{
			return components;
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return objects;
		}

		internal static void CallQuit()
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.awoken && !b.destroyed)
				{
					Call(b, OnApplicationQuit);
				}
			}
		}

		internal static void RequestQuit()
		{
			quitting = true;
		}
	}
}
