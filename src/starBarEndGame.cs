/*
 * Starts every end-screen star black, then lights them in turn with Invoke according to
 * starBar.instance.starsCount; a count other than 1, 2 or 3 leaves all of them black.
 */
using UnityEngine;

public class starBarEndGame : MonoBehaviour {

	public SpriteRenderer[] stars;
	// Use this for initialization
	void Start ()
	{
		stars [0].color = new Color32 (0,0,0,255);
		stars [1].color = new Color32 (0,0,0,255);
		stars [2].color = new Color32 (0,0,0,255);

		if (starBar.instance.starsCount == 1)
		{
			Invoke("FlashStar1",1);
		}
		if (starBar.instance.starsCount == 2)
		{
			Invoke("FlashStar1",1);
			Invoke("FlashStar2",1.5f);
		}
		// With three stars the schedule starts earlier, lighting them at 0.5, 1 and 1.5 seconds.
		if (starBar.instance.starsCount == 3)
		{
			Invoke("FlashStar1",0.5f);
			Invoke("FlashStar2",1);
			Invoke("FlashStar3",1.5f);
		}

	}

	void FlashStar1()
	{
		stars [0].color = new Color32 (255,255,255,255);
	}
	void FlashStar2()
	{
		stars [1].color = new Color32 (255,255,255,255);
	}
	void FlashStar3()
	{
		stars [2].color = new Color32 (255,255,255,255);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
