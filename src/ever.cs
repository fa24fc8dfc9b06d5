/*
 * Private callbacks report recording and upload events through Android message boxes, and Ready
 * sets supported, which decides whether OnGUI draws its row of buttons.
 */
using UnityEngine;

public class ever : MonoBehaviour
{
	public bool supported = false;
	

	// Use this for initialization
	void Start ()
	{
	
	}
	
	private void vidocomplet        (int videoid)
	{
		AndroidMessage.Create ("EveryPlay", "Передача видео завершена - "+videoid);
	}
	
	private void progressvideo      (int videoId, float progress)
	{
		int prog = (int)progress;
		
		// Progress is truncated to an integer, and above 10 a message appears only when the second
		// digit is 5, so 35 passes while 40 does not.
		if (prog > 10)
		{
			if (prog.ToString()[1].ToString() == "5")
			{
				AndroidMessage.Create ("Загрузка видео", "Прогресс: "+prog);
			}
		}
	}
	
	private void upload             (int videoid)
	{
		AndroidMessage.Create ("EveryPlay", "Передача видео - "+videoid);
	}
	
	private void Started            ()
	{
		AndroidMessage.Create ("EveryPlay", "Начата Запись");
	}
	
	private void Stoped             ()
	{
		AndroidMessage.Create ("EveryPlay", "Остановлена Запись");
	}
	
	
	private void Ready              (bool isSupported)
	{
	    // A later false report never clears supported once it is set.
	    if (isSupported)
			supported = true;
	}
	
	void OnGUI()
	{
		if (supported){
			if (GUI.Button(new Rect(50, 0, 100, 30), "Войти")) {
			}
			if (GUI.Button(new Rect(150, 0, 100, 30), "Записать")) {
			}
			if (GUI.Button(new Rect(250, 0, 100, 30), "Остановить")) {
			}
			if (GUI.Button(new Rect(350, 0, 100, 30), "Залить")) {
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
