/*
 * Enables the editor button and hides its lock overlay when the "editor_lock" preference is 1 or
 * the user level is at least 8, and otherwise disables the button and shows the lock.
 */
using UnityEngine;

public class editor_lock : MonoBehaviour
{
	public button but;
	public GameObject loc;

	// Use this for initialization
	void Start ()
	{
		if (mt.user1.level < 8) 
		{
			but.enabled = false;
			loc.SetActive(true);
		}

		if (PlayerPrefs.GetInt ("editor_lock") == 0 && mt.user1.level < 8)
		{
			but.enabled = false;
			loc.SetActive(true);
		}

		if (PlayerPrefs.GetInt ("editor_lock") == 1 || mt.user1.level >= 8)
		{
			but.enabled = true;
			loc.SetActive(false);
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
