// Stand-in for Unity's UnityEngine.Input: one mouse button fed by Host.MouseWorld; no touches.
namespace UnityEngine
{
	public static partial class Input
	{
		internal static Vector3 mouse;
		internal static bool held, prevHeld;
		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && held && !prevHeld;
		public static bool GetMouseButtonUp(int button) => button == 0 && !held && prevHeld;
	}
}
