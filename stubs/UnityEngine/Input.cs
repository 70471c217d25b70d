// Stand-in for the Unity engine: input. No device is attached: a key the host presses (Engine.PressKey) and a tap
// of the mouse's left button at a screen point (Engine.Tap) are down in the next frame and up in the one after.
namespace UnityEngine
{
	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
		public static bool GetMouseButton(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == s_Down; }
		public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && key == s_Up; }

		internal static KeyCode s_Pressed, s_Down, s_Up;
		internal static bool s_Tapped, s_MouseDown, s_MouseUp;
		internal static Vector3 s_MousePosition;

		// 프레임이 시작할 때: 누른 키는 이번 프레임에 down, 지난 프레임에 down 이던 키는 up.
		internal static void BeginFrame()
		{
			s_Up = s_Down;
			s_Down = s_Pressed;
			s_Pressed = KeyCode.None;
			s_MouseUp = s_MouseDown;
			s_MouseDown = s_Tapped;
			s_Tapped = false;
		}
	}
}
