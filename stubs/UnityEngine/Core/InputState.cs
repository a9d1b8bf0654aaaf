// Stand-in for the Unity engine: host side (not Unity API). EngineHost.InputState is the mouse and keyboard that
// Input reads; tests and the console screen set it. Edges (down/up, scroll, pressed keys) last one frame.
using System.Collections.Generic;
using UnityEngine;

namespace EngineHost
{
	public static class InputState
	{
		static Vector3 s_mouse, s_frameStartMouse;
		static readonly HashSet<int> s_buttons = new HashSet<int>(), s_buttonsDown = new HashSet<int>(), s_buttonsUp = new HashSet<int>();
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_pressedOnce = new HashSet<KeyCode>();

		/// <summary>Mouse position in screen pixels; its change during a frame is Input.GetAxis("Mouse X"/"Mouse Y").</summary>
		public static Vector3 MousePosition { get => s_mouse; set => s_mouse = value; }
		public static Vector2 MouseDelta => new Vector2(s_mouse.x - s_frameStartMouse.x, s_mouse.y - s_frameStartMouse.y);

		/// <summary>The scroll wheel for one frame, in notches (mouseScrollDelta.y; Input.GetAxis("Mouse ScrollWheel") is a tenth of it).</summary>
		public static float ScrollDelta { get; set; }

		/// <summary>Holds or releases a mouse button; GetMouseButtonDown/Up are true during the next frame.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			if (down) { if (s_buttons.Add(button)) s_buttonsDown.Add(button); }
			else if (s_buttons.Remove(button)) s_buttonsUp.Add(button);
		}

		/// <summary>Holds or releases a key; GetKeyDown is true during the next frame.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) { if (s_keys.Add(key)) s_keysDown.Add(key); }
			else s_keys.Remove(key);
		}

		/// <summary>GetKeyDown is true during the next frame; the key is released after it.</summary>
		public static void PressKey(KeyCode key) { SetKey(key, true); s_pressedOnce.Add(key); }

		internal static bool Button(int b) => s_buttons.Contains(b);
		internal static bool ButtonDown(int b) => s_buttonsDown.Contains(b);
		internal static bool ButtonUp(int b) => s_buttonsUp.Contains(b);
		internal static bool KeyDown(KeyCode k) => s_keysDown.Contains(k) || (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6 && s_buttonsDown.Contains(k - KeyCode.Mouse0));

		/// <summary>End of frame: edges and scroll are cleared, keys pressed once are released.</summary>
		internal static void EndFrame()
		{
			s_buttonsDown.Clear(); s_buttonsUp.Clear(); s_keysDown.Clear();
			foreach (var k in s_pressedOnce) s_keys.Remove(k);
			s_pressedOnce.Clear();
			ScrollDelta = 0;
			s_frameStartMouse = s_mouse;
		}

		public static void Reset()
		{
			s_buttons.Clear(); s_keys.Clear(); s_pressedOnce.Clear();
			s_buttonsDown.Clear(); s_buttonsUp.Clear(); s_keysDown.Clear();
			ScrollDelta = 0; s_mouse = s_frameStartMouse = Vector3.zero;
		}
	}
}
