// Stand-in for Unity's UnityEngine.UI (Text, InputField) and immediate-mode GUI: they keep their text and draw nothing.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public partial class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public partial class Text : Graphic
	{
		public string text = "";
	}

	[RequireComponent(typeof(RectTransform))]
	public partial class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public partial class InputField : Selectable
	{
		public string text = "";
	}
}

namespace UnityEngine
{
	public static partial class GUI
	{
		public static bool Button(Rect position, string text) => false;
	}
}
