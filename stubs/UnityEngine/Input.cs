// Stand-in for the engine's input (UnityEngine.Input, KeyCode): nothing is pressed unless the host says so.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		F = 102,
		F1 = 282,
		Home = 278
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly HashSet<int> s_MouseDown = new HashSet<int>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return s_MouseDown.Contains(button); }
		public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0f; }

		// For the host: a key goes down during the next frame.
		public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

		// For the host: a mouse button goes down at a screen point during the next frame.
		public static void PressMouse(int button, Vector3 position) { s_MouseDown.Add(button); mousePosition = position; }

		// For the host: an axis value that stays until changed.
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

		internal static void EndFrame() { s_KeysDown.Clear(); s_MouseDown.Clear(); }
	}
}
