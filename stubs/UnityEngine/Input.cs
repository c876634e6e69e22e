// A stand-in for the game engine: keyboard and mouse state, fed by the host's typed commands.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Quote = 39,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59,
		Equals = 61,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		internal static readonly bool[] buttonHeld = new bool[3];
		internal static readonly bool[] buttonDown = new bool[3];
		internal static readonly bool[] buttonUp = new bool[3];
		// Screen pixels, bottom-left origin. The mouse starts outside the window (no hover, no edge
		// scrolling) until a command moves it.
		internal static readonly Vector3 Away = new Vector3(-100f, -100f, 0f);
		internal static Vector3 mouse = Away;

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool anyKeyDown
		{
			get { return pressed.Count > 0 || buttonDown[0] || buttonDown[1] || buttonDown[2]; }
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

		// Key names as the engine's input manager writes them ("escape", "left shift", "a", "1").
		public static bool GetKeyUp(string name)
		{
			return released.Contains(Parse(name));
		}

		internal static KeyCode Parse(string name)
		{
			string n = (name ?? "").Replace(" ", "");
			if (n.Length == 1 && char.IsDigit(n[0]))
			{
				return KeyCode.Alpha0 + (n[0] - '0');
			}
			if (string.Equals(n, "enter", StringComparison.OrdinalIgnoreCase))
			{
				return KeyCode.KeypadEnter;
			}
			KeyCode k;
			if (Enum.TryParse(n, true, out k) && Enum.IsDefined(typeof(KeyCode), k))
			{
				return k;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && buttonHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && buttonDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && buttonUp[button]; }

		// The mouse moves only by jumps between frames, so its axes and the wheel stay 0.
		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static void ResetInputAxes()
		{
			// Axes and held keys; a key released this frame still reads as released.
			held.Clear();
			pressed.Clear();
			for (int i = 0; i < 3; i++)
			{
				buttonHeld[i] = buttonDown[i] = buttonUp[i] = false;
			}
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
			for (int i = 0; i < 3; i++)
			{
				buttonDown[i] = buttonUp[i] = false;
			}
		}
	}
}
