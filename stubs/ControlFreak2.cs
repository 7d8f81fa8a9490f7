// Stands in for Control Freak 2's touch input (a device): the pointer is public static state that the
// example, as the touch screen, or a test sets.
namespace ControlFreak2 {
	public static class CF2Input {
		public static bool pressed;
		public static UnityEngine.Vector3 mousePosition;
		public static bool GetMouseButton(int button) => button == 0 && pressed;
	}

	public static class CFScreen {
		public static float dpi = 160;
	}
}
