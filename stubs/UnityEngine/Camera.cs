// Stand-in for Unity's UnityEngine.Camera: an orthographic camera over the fixed screen; main is the active one tagged MainCamera.
namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public bool orthographic = true;

		public static Camera main
		{
			get
			{
				foreach (var c in Host.cameras)
					if (!c.destroyed && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
				// With no active MainCamera this stub builds a fallback camera outside the scene
				// lists, whereas Unity's Camera.main returns null.
				if (Host.fallbackCamera == null)
				{
					Host.building++;
					var go = new GameObject("Main Camera") { tag = "MainCamera" };
					go.transform.position = new Vector3(0, 0, -10);
					Host.fallbackCamera = go.AddComponent<Camera>();
					Host.building--;
				}
				return Host.fallbackCamera;
			}
		}

		float Unit => 2 * orthographicSize / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / Unit + Screen.width / 2f, (w.y - c.y) / Unit + Screen.height / 2f, w.z - c.z);
		}
	}
}
