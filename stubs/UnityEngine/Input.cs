// Stand-in for the Unity engine: Input and KeyCode, with setters for the host (a change shows in GetXDown/GetXUp for the next frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		class Switches
		{
			readonly HashSet<object> held = new HashSet<object>();
			readonly Dictionary<object, int> downAt = new Dictionary<object, int>();
			readonly Dictionary<object, int> upAt = new Dictionary<object, int>();

			internal void Set(object key, bool pressed)
			{
				if (pressed == held.Contains(key))
					return;
				if (pressed)
				{
					held.Add(key);
					downAt[key] = Time.frameCount + 1;
				}
				else
				{
					held.Remove(key);
					upAt[key] = Time.frameCount + 1;
				}
			}

			internal bool Held(object key)
			{
				return held.Contains(key);
			}

			internal bool Down(object key)
			{
				int f;
				return downAt.TryGetValue(key, out f) && f == Time.frameCount;
			}

			internal bool Up(object key)
			{
				int f;
				return upAt.TryGetValue(key, out f) && f == Time.frameCount;
			}
		}

		static Switches keys = new Switches();
		static Switches mouse = new Switches();
		static Switches buttons = new Switches();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static string[] joysticks = new string[0];

		static Input()
		{
			Engine.onReset += () =>
			{
				keys = new Switches();
				mouse = new Switches();
				buttons = new Switches();
				axes = new Dictionary<string, float>();
				joysticks = new string[0];
				mousePosition = Vector3.zero;
				mouseScrollDelta = Vector2.zero;
			};
		}

		public static Vector3 mousePosition { get; set; }

		public static Vector2 mouseScrollDelta { get; set; }

		// Host setters
		public static void SetKey(KeyCode key, bool pressed)
		{
			keys.Set(key, pressed);
		}

		public static void SetMouseButton(int button, bool pressed)
		{
			mouse.Set(button, pressed);
		}

		public static void SetButton(string buttonName, bool pressed)
		{
			buttons.Set(buttonName, pressed);
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static void SetJoystickNames(params string[] names)
		{
			joysticks = names;
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Held(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Down(key);
		}

		public static bool GetMouseButton(int button)
		{
			return mouse.Held(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return mouse.Down(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return mouse.Up(button);
		}

		/// <summary>
		/// A name that was never set reads false here, whereas Unity throws an ArgumentException
		/// for a button not set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string buttonName)
		{
			return buttons.Held(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttons.Down(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttons.Up(buttonName);
		}

		/// <summary>
		/// A held button of the same name reads as 1 and an unknown name gives 0 here, whereas
		/// Unity throws an ArgumentException for an axis not set up in the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			if (buttons.Held(axisName))
				return 1f;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static string[] GetJoystickNames()
		{
			return joysticks;
		}
	}
}
