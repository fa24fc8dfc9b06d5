using UnityEngine;

public class exit_but : MonoBehaviour
{
	Camera cam;
	
	// Use this for initialization
	void Start ()
	{
		// Facebook builds hide the exit button, since quitting does not apply there.
		cam = Camera.main;
		
		/* отключение кнопки выхода с приложения в фейсбуке */
		if (mt.isFacebook == true)
		{
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Ignored while the shared click lock is set, so overlays can block quitting.
		if (Input.GetMouseButtonDown(0) && mt.cliclLock == false)
		{ 
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			if (hit.collider != null && hit.collider.gameObject == this.gameObject)
			{
				/* выход с приложения */
				Application.Quit();
				// Hides the scene where Application.Quit does not close the player.
				cam.gameObject.SetActive(false);
			}
		}
	}
}
