// Stand-in for the Unity engine's Input and KeyCode: keys and mouse are set by the host; a key or
// button released shows as "up" during the frame that follows.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
		K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116,
		U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
		F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		Mouse0 = 323
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly HashSet<int> buttonsUp = new HashSet<int>();
		static Vector3 _mousePosition;

		// Presses come between frames, so whatever is set at the end of a frame was visible
		// during all of it (or was made during it) and is cleared.
		static Input() {
			Engine.onEndOfFrame += delegate {
				keysUp.Clear();
				buttonsUp.Clear();
			};
		}

		/// <summary>Pixels from the bottom left of the screen; z is 0.</summary>
		public static Vector3 mousePosition { get { return _mousePosition; } }

		public static bool GetKeyUp(KeyCode key) {
			if (key >= KeyCode.Mouse0) return buttonsUp.Contains(key - KeyCode.Mouse0);
			return keysUp.Contains(key);
		}

		public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

		// ---- the host's side

		/// <summary>Host: the key is pressed and released; GetKeyUp reports it during the next frame.</summary>
		public static void PressKey(KeyCode key) { keysUp.Add(key); }

		/// <summary>Host: moves the pointer to a screen position in pixels from the bottom left.</summary>
		public static void MoveMouse(Vector3 position) { _mousePosition = new Vector3(position.x, position.y, 0); }

		/// <summary>Host: the button (0 left, 1 right, 2 middle) is clicked at the pointer; GetMouseButtonUp reports it during the next frame.</summary>
		public static void ClickMouse(int button) { buttonsUp.Add(button); }
	}
}
