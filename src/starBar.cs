/*
 * Tracks up to three collected bonus stars: AddStar lights the next slot, awards experience and
 * spawns another pickup until three are held, while resetSystem blacks out the slots, destroys
 * "star"-tagged objects and spawns a fresh pickup. Awake publishes the component through the
 * static instance.
 */
using System;
using UnityEngine;

public class starBar : MonoBehaviour
{
	public static starBar instance;
	private bool first;
	public SpriteRenderer[] starsObj;
	public int starsCount = 0;
	public void AddStar()
	{
		// The bounds check guards the index, but starsCount still grows past the array on extra
		// calls.
		if (starsCount <= starsObj.Length-1 && starsCount >= 0)
		{
			starsObj[starsCount].color = new Color32(255, 255, 255, 255);
		}
		starsCount += 1;

		if (starsCount < 3) 
		{
			Spawn ();
		}
		if (starsCount == 1) 
		{
			mt.AddExp(5);
		}
		if (starsCount == 2) 
		{
			mt.AddExp(10);
		}
		if (starsCount == 3) 
		{
			mt.AddExp(20);
		}

	}
	public GameObject star;

	public Vector3 GetPosition()
	{
		Vector3 pos = Vector3.zero;
		// Returns the slot the next collected star will light, or Vector3.zero once every slot is
		// used.
		if (starsCount <= starsObj.Length - 1 && starsCount >= 0)
		{
			pos = starsObj[starsCount].gameObject.transform.position;
		}

		return pos;
	}

	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;
	public Vector3 p4;
	public void Spawn()
	{
		bool check = false;
		Vector3 pos = Vector3.zero;

		while(check == false)
		{
			// x is drawn between p1.x and p2.x and y between p1.y and p3.y, and any point within 3
			// units of the ball is rejected and redrawn.
			pos = new Vector3(UnityEngine.Random.Range(p1.x,p2.x), UnityEngine.Random.Range(p1.y,p3.y));

			Vector3 ballPost = mt.mscript.ball.transform.position;
			float dist = Vector2.Distance(pos,ballPost);

			if (dist > 3)
			{
				check = true;
			}
		}

		Instantiate(star, pos , Quaternion.identity).name = "starBonus";
	}

	public void resetSystem()
	{
		this.starsCount = 0;
		this.starsObj[0].color = new Color32(0, 0, 0, 255);
		this.starsObj[1].color = new Color32(0, 0, 0, 255);
		this.starsObj[2].color = new Color32(0, 0, 0, 255);
		
		GameObject[] starList = GameObject.FindGameObjectsWithTag ("star");
		foreach (var item in starList) 
		{
			DestroyObject(item);
		}

		this.Spawn ();
	}

	void Awake()
	{
		instance = this.GetComponent<starBar> ();
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
