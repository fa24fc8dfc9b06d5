/*
 * Holds one day cell's box, text and gem renderers, which sevenDays recolours by day state.
 */
using UnityEngine;

public class dayFromSevenDays : MonoBehaviour {

	public SpriteRenderer boxDay;
	public TextMesh[] texts;
	public SpriteRenderer[] gems;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
