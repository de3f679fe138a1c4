// Stand-in for UnityEngine's Input: touches and keys, set by the host each frame (a phone has no mouse).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Return = 13, Escape = 27, Space = 32, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308 }

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetMouseButton(int button) => false;

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

		// Host-facing: the fingers now down (none = no finger).
		public static void SetTouches(params Vector2[] positions)
		{
			touches = new Touch[positions.Length];
			for (int i = 0; i < positions.Length; i++) touches[i].position = positions[i];
		}

		// Host-facing: these keys are held and pressed this frame; call with none to clear.
		public static void SetKeysDown(params KeyCode[] pressed)
		{
			keys.Clear();
			keys.UnionWith(pressed);
		}
	}
}
