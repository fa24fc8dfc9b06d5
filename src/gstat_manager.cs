using UnityEngine;

/// <summary>
/// Game statistics: counts tutorial starts and keeps the lesson count of the last finished tutorial.
/// </summary>
public static class gstat_manager
{
	public static void SetStartTutorial()
	{
		PlayerPrefs.SetInt("gstat_tutorial_start", PlayerPrefs.GetInt("gstat_tutorial_start") + 1);
	}

	public static void SetEndTutorial(int lessons)
	{
		PlayerPrefs.SetInt("gstat_tutorial_end", PlayerPrefs.GetInt("gstat_tutorial_end") + 1);
		PlayerPrefs.SetInt("gstat_tutorial_lessons", lessons);
	}
}
