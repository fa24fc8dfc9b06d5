using UnityEngine;

/// <summary>
/// The championship lobby's calendar: the week's day tiles with today highlighted, or a line of
/// text (the last day's countdown, or that the championship is over) in their place.
/// </summary>
public class CalendarChamp : MonoBehaviour {

	public dayCalendar[] days;
	public TextMesh hour;

	public void setHour (string text)
	{
		hour.text = text;
		hour.gameObject.SetActive (true);
		foreach (dayCalendar d in days)
			d.gameObject.SetActive (false);
	}

	/// <summary>
	/// Day is counted from 1; the tile of that day is shown large, the others small.
	/// </summary>
	public void setDay (int day)
	{
		hour.gameObject.SetActive (false);
		for (int i = 0; i < days.Length; i++) {
			days [i].gameObject.SetActive (true);
			if (i + 1 == day)
				days [i].SetMax (i + 1);
			else
				days [i].SetMin (i + 1, day);
		}
	}
}
