// Stand-in for Unity's renderers (Renderer, SpriteRenderer, LineRenderer, MeshRenderer, TextMesh) and Material: they keep the fields the game sets and draw nothing.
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
	}

	public partial class MeshRenderer : Renderer { }

	public partial class LineRenderer : Renderer
	{
		Vector3[] points = { Vector3.zero, Vector3.forward };
		public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }
		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < points.Length) points[index] = position; else Debug.LogError("LineRenderer.SetPosition index out of bounds!"); }
		/// <summary>
		/// Width and colours are dropped here, unlike Unity, where these calls set the line's start
		/// and end values.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public partial class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public partial class Material : Object { }
}
