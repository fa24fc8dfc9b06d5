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

	public static int GetDay() {
		int numDay = 0;
		int daySevenDays = Prefs.GetInt("numDayFromSevenDays");

		string strOldDay = PlayerPrefs.GetString("daySevenDays");
		if (strOldDay == string.Empty) {
			strOldDay = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
		}
		string strTodayDay = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
		DateTime startDay = DateTime.Parse(strOldDay, CultureInfo.InvariantCulture);
		if ((DateTime.Now - startDay).Days == 1) {
			daySevenDays++;
			if (daySevenDays > 6) {
				daySevenDays = 0;
				Prefs.SetString("zeroDaySevenDays",strTodayDay);
			}
			numDay = daySevenDays;
			Prefs.SetInt("numDayFromSevenDays",daySevenDays);
			Prefs.SetString("daySevenDays",strTodayDay);
		}
		else {
			string strSevenDay = Prefs.GetString("daySevenDays");
			if(strSevenDay != strTodayDay){ // если выполняем на следующий день позже игры
				daySevenDays = 0;
				numDay = daySevenDays;
				Prefs.SetInt("numDayFromSevenDays",daySevenDays);
				Prefs.SetString("daySevenDays",strTodayDay);
				Prefs.SetString("zeroDaySevenDays",strTodayDay);
			}
			else{
				numDay = -1;
			}
		}
		return numDay;
	}
	
	void Awake () {
		anim.SetTrigger("hidden");
		int day = GetDay();
		if (day > -1) {
			win.OnResult += OnResult;
			for (int i = 0; i < days.Length; i++) {
				if (i == day ) {
					dayFromSevenDays dayState = days [i];
					dayState.boxDay.color = colorNowDayBox;
					foreach (TextMesh der in dayState.texts) {
						der.color = colorNowDayText;
					}
					
					foreach (SpriteRenderer der in dayState.gems) {
						der.color = colorNowDayGems;
					}
				}
				if (i < day ) {
					dayFromSevenDays dayState = days [i];
					dayState.boxDay.color = colorLastDayBox;
					foreach (TextMesh der in dayState.texts) {
						der.color = colorLastDayText;
					}
					
					foreach (SpriteRenderer der in dayState.gems) {
						der.color = colorLastDayGems;
					}
				}
				if (i > day ) {
					dayFromSevenDays dayState = days [i];
					dayState.boxDay.color = colortoBeDayBox;
					foreach (TextMesh der in dayState.texts) {
						der.color = colortoBeDayText;
					}
					
					foreach (SpriteRenderer der in dayState.gems) {
						der.color = colortoBeDayGems;
					}
				}
			}

			countGemsFrimAdd = countGemsFromDays [day];
			anim.SetTrigger("in");
		} 
		else{
			mt.cliclLock = false;
			Destroy( gameObject );
		}

	}

	private void OnResult(win.eresult obj){
		mt.AddGems (countGemsFrimAdd);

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
