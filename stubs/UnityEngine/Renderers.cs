// Stand-in for Unity's renderers (Renderer, SpriteRenderer, LineRenderer, MeshRenderer, TextMesh) and Material: they keep what they are given and draw nothing.
namespace UnityEngine
{
	public partial class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material material;
	}

	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}

	public partial class MeshRenderer : Renderer { }

	public partial class LineRenderer : Renderer
	{
		Vector3[] points = { Vector3.zero, Vector3.forward };
		public float startWidth = 1, endWidth = 1;
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }
		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < points.Length) points[index] = position; else Debug.LogError("LineRenderer.SetPosition index out of bounds!"); }
		public Vector3 GetPosition(int index) => points[index];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public partial class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public partial class Material : Object
	{
		public Color color = Color.white;
		internal Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
	}
}
