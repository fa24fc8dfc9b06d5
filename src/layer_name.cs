using UnityEngine;

/// <summary>
/// Puts the renderer on this object into the sorting layer name_layer.
/// </summary>
public class layer_name : MonoBehaviour {

	public string name_layer;

	void Start () {
		GetComponent<Renderer>().sortingLayerName = name_layer;
	}
}
