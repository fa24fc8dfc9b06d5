/*
 * Runs a seven-day daily gem reward. GetDay finds today's place in the cycle from the stored
 * dates. Awake colours each day cell as past, current or future, picks today's gem amount and
 * plays the intro. When the win event fires, OnResult grants the gems and shows the slot machine.
 * If today was already counted, the object clears mt.cliclLock and destroys itself.
 */
using UnityEngine;
using System;
using System.Globalization;

public class sevenDays : MonoBehaviour {

	public win win;
	public dayFromSevenDays[] days;
	public Color32 colorLastDayBox;
	public Color32 colorNowDayBox;
	public Color32 colortoBeDayBox;
	public Color32 colorLastDayGems;
	public Color32 colorNowDayGems;
	public Color32 colortoBeDayGems;
	public Color32 colorLastDayText;
	public Color32 colorNowDayText;
	public Color32 colortoBeDayText;
	public int[] countGemsFromDays;
	public int numDay;
	public Animator anim;
	public slotMachine animSlotMachine;
	public int countGemsFrimAdd;

	/// <summary>
	/// Returns a day index from 0 to 6 when a new day starts, or -1 when today was already counted.
	/// For example, a stored index of 2 with the last visit yesterday gives 3, and a stored index
	/// of 6 wraps to 0.
	/// </summary>
	public static int GetDay() {
		int numDay = 0;
		int dayIndex = Prefs.GetInt("numDayFromSevenDays");

		string strOldDay = PlayerPrefs.GetString("daySevenDays");
		if (strOldDay == string.Empty) {
			strOldDay = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
		}
		string strTodayDay = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
		DateTime startDay = DateTime.Parse(strOldDay, CultureInfo.InvariantCulture);
		// startDay is midnight of the stored date, so any time on the next calendar day gives Days
		// == 1.
		if ((DateTime.Now - startDay).Days == 1) {
			dayIndex++;
			if (dayIndex > 6) {
				dayIndex = 0;
				Prefs.SetString("zeroDaySevenDays",strTodayDay);
			}
			numDay = dayIndex;
			Prefs.SetInt("numDayFromSevenDays",dayIndex);
			Prefs.SetString("daySevenDays",strTodayDay);
		}
		else {
			string strSevenDay = Prefs.GetString("daySevenDays");
			if(strSevenDay != strTodayDay){ // если выполняем на следующий день позже игры
				// A gap other than one day restarts the cycle at index 0.
				dayIndex = 0;
				numDay = dayIndex;
				Prefs.SetInt("numDayFromSevenDays",dayIndex);
				Prefs.SetString("daySevenDays",strTodayDay);
				Prefs.SetString("zeroDaySevenDays",strTodayDay);
			}
			else{
				// -1 tells Awake that today's reward was already handled.
				numDay = -1;
			}
		}
		return numDay;
	}
	
	void Awake () {
		anim.SetTrigger("hidden");
		// GetDay also saves the new index and date, so the offer appears only once per calendar
		// day.
		int day = GetDay();
		if (day > -1) {
			win.OnResult += OnResult;
			for (int i = 0; i < days.Length; i++) {
				if (i == day ) {
					dayFromSevenDays dayState = days [i];
					dayState.boxDay.color = colorNowDayBox;
					foreach (TextMesh text in dayState.texts) {
						text.color = colorNowDayText;
					}
					
					foreach (SpriteRenderer gem in dayState.gems) {
						gem.color = colorNowDayGems;
					}
				}
				// Cells before today get the past colours, and cells after it get the future
				// colours.
				if (i < day ) {
					dayFromSevenDays dayState = days [i];
					dayState.boxDay.color = colorLastDayBox;
					foreach (TextMesh text in dayState.texts) {
						text.color = colorLastDayText;
					}
					
					foreach (SpriteRenderer gem in dayState.gems) {
						gem.color = colorLastDayGems;
					}
				}
				if (i > day ) {
					dayFromSevenDays dayState = days [i];
					dayState.boxDay.color = colortoBeDayBox;
					foreach (TextMesh text in dayState.texts) {
						text.color = colortoBeDayText;
					}
					
					foreach (SpriteRenderer gem in dayState.gems) {
						gem.color = colortoBeDayGems;
					}
				}
			}

			// countGemsFromDays needs an entry for every index that GetDay can return, up to 6.
			countGemsFrimAdd = countGemsFromDays [day];
			anim.SetTrigger("in");
		} 
		else{
			// Clears mt.cliclLock before removing the popup, since no reward is shown.
			mt.cliclLock = false;
			Destroy( gameObject );
		}

	}

	private void OnResult(win.eresult obj){
		mt.AddGems (countGemsFrimAdd);

		// The slot machine is activated first if needed, so Show runs on an active object.
		if (!animSlotMachine.gameObject.activeSelf) {
			animSlotMachine.gameObject.SetActive(true);
		}
		animSlotMachine.Show ();
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
