/*
 * Displays one day cell in two styles: SetMin shows the small variant at 0.7 scale tinted
 * minColor, SetMax the full-size variant tinted maxColor, and both write the day number into the
 * two text meshes.
 */
using UnityEngine;

public class dayCalendar : MonoBehaviour {

	public GameObject min;
	public GameObject max;

	public TextMesh num1;
	public TextMesh num2;

	public Color32 minColor;
	public Color32 maxColor;

	public Color32 lostDay;
	public Color32 normalDay;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetMin(int day,int cday)
	{
		min.SetActive (true);
		max.SetActive (false);

		num1.text = day.ToString ();
		num2.text = day.ToString ();

		this.GetComponent<SpriteRenderer> ().color = minColor;
		this.transform.localScale = new Vector2 (0.7f,0.7f);

		// Only days before cday get the lostDay color; for any other day the number colors are
		// left as they already were.
		if (day < cday) 
		{
			num1.color = lostDay;
			num2.color = lostDay;
		}
	}

	public void SetMax(int day)
	{
		min.SetActive (false);
		max.SetActive (true);

		num1.text = day.ToString ();
		num2.text = day.ToString ();
		
		this.GetComponent<SpriteRenderer> ().color = maxColor;
		this.transform.localScale = new Vector2 (1f,1f);

		num1.color = normalDay;
		num2.color = normalDay;
	}
}
