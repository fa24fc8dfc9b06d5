/*
 * Runs a tappable button that plays a Unity Ads video and, once the video finishes, grants a
 * configurable bonus and starts a named cooldown timer. Every frame, Update calls CheckTimer to
 * refresh the button labels. While the cooldown runs, the button shows the remaining time and taps
 * only trigger an error animation. When the ad result is Finished, OnAdResult starts the timer,
 * pays out through Bonus.GetBonus, plays the bonus animation and pushes back the next forced
 * interstitial through ads.ResetTime.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class addCoinsFromAd : MonoBehaviour {

    public GameObject button;
    public string timerName;
    public GameObject info;
    public TextMesh buttonText;
    public TextMesh discreption;
    public TextMesh time;
    public int secondsToNew;
    public string textToBonus;

    [Serializable]
    public class Bonus
    {
        public enum ebonus { money,hints,score}

        public ebonus bonus;
        public int count;

        /// <summary>
        /// The bonus kind picks the payout: hints and money go to mt, and score goes to
        /// fox.SetScoreChamp with count and the flags true and false.
        /// </summary>
        public void GetBonus()
        {
            if (bonus == ebonus.hints)
            {
                mt.AddHints(count);
            }
            if (bonus == ebonus.money)
            {
                mt.AddMoney(count);
            }
            if (bonus == ebonus.score)
            {
                fox.SetScoreChamp(count, true, false);
            }
        }
    }

    public Bonus TypeBonus;
    public Sprite icon;

    public Animator bonusAnim;
    public SpriteRenderer bonusSprite;
    public TextMesh bonusText;

    /// <summary>
    /// Returns true only while the named timer exists and has not ended. When the timer has ended,
    /// it restores the "watch" label, hides the countdown and removes the timer, so the button
    /// works again and this call returns false.
    /// </summary>
    private bool CheckTimer()
    {
        bool result = false;

        Timer.timer timer = Timer.Instance.GetTimer(timerName);
        if (timer != null)
        {
            if (timer.id == timerName && timer.isEnded)
            {
                info.SetActive(false);
                discreption.text = textToBonus;
                buttonText.text = loc.get("watch");
                Timer.Instance.RemoveTimer(timerName);
            }
            else if (timer.id == timerName && !timer.isEnded)
            {
                result = true;

                int seconds = timer.GetSeconds();
                buttonText.text = string.Empty;
                // Under an hour, only minutes and seconds are shown: 754 seconds gives "12:34",
                // while 3725 seconds falls to the else branch and gives "01:02:05".
                if (seconds < 3600)
                {
                    time.text = TimeSpan.FromSeconds(seconds).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(seconds).Seconds.ToString("00");
                }
                else
                {
                    // Whole hours, so a cooldown of a day or more keeps its days in the display.
                    time.text = ((int)TimeSpan.FromSeconds(seconds).TotalHours).ToString("00") + ":" + TimeSpan.FromSeconds(seconds).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(seconds).Seconds.ToString("00");
                }
                info.SetActive(true);
            }
        }
        else
        {
            info.SetActive(false);
            buttonText.text = loc.get("watch");
        }

        return result;
    }

    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {

        // This call runs every frame to keep the labels current even when ads are not initialized;
        // its result is not used here.
        CheckTimer();

        if (Advertisement.isInitialized)
        {
            // "novideo" replaces the label only when no ad is ready and no cooldown is running,
            // because during a cooldown CheckTimer has already emptied the label in favour of the
            // time display.
            if (!Advertisement.IsReady() && !CheckTimer())
            {
                buttonText.text = loc.get("novideo");
            }

            // mt.cliclLock is set by ads while an interstitial is on screen, so taps are ignored
            // until it closes.
            if (Input.GetMouseButtonDown(0) && !mt.cliclLock)
            {
                RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider != null && hits[i].collider.gameObject == button)
                    {
                        // Tapping during a cooldown, or while no ad is ready, plays the error
                        // animation instead of an ad.
                        if (Advertisement.IsReady() && !CheckTimer())
                        {
                            button.GetComponent<Animator>().SetTrigger("push");

                            ShowOptions options = new ShowOptions();
                            // The outcome of the video arrives later in OnAdResult.
                            options.resultCallback += OnAdResult;
                            Advertisement.Show(null, options);
                        }
                        else
                        {
                            button.GetComponent<Animator>().SetTrigger("error");
                        }
                    }
                }

            }
        }
        else
        {
            buttonText.text = loc.get("novideo");
        }
    }

    /// <summary>
    /// Only a Finished view pays out; a skipped or failed view gives no bonus and starts no
    /// cooldown. The timer is added first, so on the next frame CheckTimer reports the cooldown.
    /// </summary>
    void OnAdResult(ShowResult showResult)
    {
        if (showResult == ShowResult.Finished)
        {
            Timer.Instance.AddTimer(timerName, secondsToNew);

            TypeBonus.GetBonus();

            bonusAnim.SetTrigger("on");
            bonusText.text = textToBonus;
            bonusSprite.sprite = icon;

            ads.ResetTime();
        }
    }
}
