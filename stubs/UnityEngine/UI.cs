// A stand-in for the game engine: the retained UI (uGUI) controls the code names, and how the host's
// typed commands reach them (listed by `screen`, pressed by `click`, typed into by `field`).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		// The calls wired in the scene file: Instantiate copies them, with a target or argument inside
		// the copied hierarchy remapped to the clone's.
		List<KeyValuePair<Delegate, object>> calls = new List<KeyValuePair<Delegate, object>>();

		// Stand-in only: a call as the scene file holds it, for the start's scene builder.
		public void AddPersistentListener(UnityAction call)
		{
			calls.Add(new KeyValuePair<Delegate, object>(call, null));
		}

		// Stand-in only: a call with an object argument, as the scene file holds it.
		public void AddPersistentListener<T>(UnityAction<T> call, T argument) where T : Object
		{
			calls.Add(new KeyValuePair<Delegate, object>(call, argument));
		}

		internal UnityEvent Copy(Dictionary<Object, Object> map)
		{
			Func<object, object> remap = o => o is Object && map.ContainsKey((Object)o) ? map[(Object)o] : o;
			UnityEvent copy = new UnityEvent();
			foreach (KeyValuePair<Delegate, object> c in calls)
			{
				Delegate call = Delegate.CreateDelegate(c.Key.GetType(), remap(c.Key.Target), c.Key.Method);
				copy.calls.Add(new KeyValuePair<Delegate, object>(call, remap(c.Value)));
			}
			return copy;
		}

		public void Invoke()
		{
			foreach (KeyValuePair<Delegate, object> c in calls.ToArray())
			{
				c.Key.DynamicInvoke(c.Key.Method.GetParameters().Length == 0 ? new object[0] : new[] { c.Value });
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class InputField : Behaviour
	{
		public string text = "";
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Toggle : Behaviour
	{
		public bool isOn;
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	// The live controls, in hierarchy order: enabled, on active objects. A Text on or under a Button or
	// Toggle is its label, shown with it. Input fields are numbered after the IMGUI text fields.
	static class Controls
	{
		static void Walk(GameObject go, bool label, List<Behaviour> list)
		{
			if (!go.activeSelf || go.dying)
			{
				return;
			}
			label |= go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null;
			foreach (Component c in go.components)
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.enabled && (b is InputField || b is Toggle || b is Button || (b is Text && !label)))
				{
					list.Add(b);
				}
			}
			foreach (Transform child in go.tr.children)
			{
				Walk(child.gameObject, label, list);
			}
		}

		internal static List<Behaviour> Live()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in Host.LiveObjects())
			{
				if (go.tr.parentTransform == null)
				{
					Walk(go, false, list);
				}
			}
			return list;
		}

		internal static string Label(Behaviour b)
		{
			Text label = b.GetComponentInChildren<Text>();
			return label == null ? "" : label.text;
		}

		static string Quote(string s)
		{
			return "\"" + GUI.Printed(s) + "\"";
		}

		// The lines `screen` prints: UI.InputField#N "text" name "object", UI.Toggle "label" on|off,
		// UI.Button "label", UI.Text "text".
		internal static string Screen(int imguiFields)
		{
			StringBuilder sb = new StringBuilder();
			int field = imguiFields;
			foreach (Behaviour b in Live())
			{
				sb.Append("UI.").Append(b.GetType().Name);
				if (b is InputField)
				{
					sb.Append('#').Append(++field).Append(' ').Append(Quote(((InputField)b).text)).Append(" name ").Append(Quote(b.name));
				}
				else if (b is Text)
				{
					sb.Append(' ').Append(Quote(((Text)b).text));
				}
				else
				{
					sb.Append(' ').Append(Quote(Label(b)));
				}
				if (b is Toggle)
				{
					sb.Append(((Toggle)b).isOn ? " on" : " off");
				}
				sb.Append('\n');
			}
			return sb.ToString();
		}

		internal static InputField Field(int n)
		{
			foreach (Behaviour b in Live())
			{
				if (b is InputField && --n == 0)
				{
					return (InputField)b;
				}
			}
			return null;
		}

		// What the event system does on a click: a Button invokes onClick (an exception is logged), a
		// Toggle flips.
		internal static void Press(Behaviour b)
		{
			if (b is Toggle)
			{
				((Toggle)b).isOn = !((Toggle)b).isOn;
				return;
			}
			try
			{
				((Button)b).onClick.Invoke();
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
