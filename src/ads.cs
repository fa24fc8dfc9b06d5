/*
 * Holds static ad state on one object that survives scene loads, picking between Unity Ads and
 * Chartboost for interstitials. Awake initializes Unity Ads, reads the "innap" preference, seeds
 * counterAD with 5 and subscribes to Chartboost interstitial events. ShowAdForce shows an
 * interstitial only once the 60-second window from ResetTime has passed, and then only on some
 * calls of a counterAD cycle. The Chartboost handlers set mt.cliclLock while an interstitial is
 * displayed and clear it when the ad is closed, dismissed or clicked. noAd tracks back-to-back
 * Chartboost no-fill failures.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;

public class ads : MonoBehaviour {

    /// <summary>
    /// Set by a NoAdFound failure and cleared when an interstitial caches or displays, so a second
    /// failure in a row triggers the ShowAdForceAdMob fallback.
    /// </summary>
    private static bool noAd;

    public static int maxCounter = 1;
    public static int counter;

    public static bool rewardUp;
    public static int adMob;

    public static bool isVideoCached;

    public static int counterAD;

    public static bool innap;

    /// <summary>
    /// ShowAdForce does nothing until Time.time passes this value; it starts at 0, so the first
    /// eligible call is not delayed.
    /// </summary>
    public static float timeToShow;

    /// <summary>
    /// With maxCounter at 1, a counter of 0 is refilled to 1 and then decremented, so it ends every
    /// call at 0.
    /// </summary>
    public static void ShowAd()
    {
        if (counter <= 0)
        {
            counter = maxCounter;
        }
        counter--;
    }

    public static void ResetTime()
    {
        timeToShow = Time.time + 60;
    }

    /// <summary>
    /// Counters only move when the time check passes. Starting from 5, without "innap", calls show
    /// ads at 5, 4, 3 and 2 and skip at 1, after which the count wraps back to 5, so 4 of every 5
    /// calls show an ad. With "innap", the count wraps to 2, so every other call shows an ad.
    /// </summary>
    public static void ShowAdForce()
    {
        if (Time.time > timeToShow && mt.adEnable)
        {
            // The preference is re-read on each call, so changing it switches the cycle length
            // from the next call onward.
            innap = Prefs.GetBool("innap");
            if (!innap)
            {
                if (counterAD > 1)
                {
                    if (Advertisement.IsReady())
                    {
                        Advertisement.Show();
                    }
                    else
                    {
                        Chartboost.showInterstitial(CBLocation.Default);
                    }
                    // After each shown ad, the next one is blocked for 60 seconds.
                    ResetTime();
                }
                counterAD--;
                if (counterAD <= 0)
                {
                    counterAD = 5;
                }
            }
            else
            {
                if (counterAD > 1)
                {
                    if (Advertisement.IsReady())
                    {
                        Advertisement.Show();
                    }
                    else
                    {
                        Chartboost.showInterstitial(CBLocation.Default);
                    }
                    ResetTime();
                }
                counterAD--;
                if (counterAD <= 0)
                {
                    counterAD = 2;
                }
            }

            if (counter <= 0)
            {
                counter = maxCounter;
            }
            counter--;
        }
    }

    /// <summary>
    /// adMob counts 1, 2, 3, 4, and the fourth call resets it to 0 and tries Unity Ads.
    /// </summary>
    public static void ShowAdForceAdMob()
    {
        adMob++;
        if (adMob > 3)
        {
            adMob = 0;
            ShowAdForceUnity();
        }

        if (counter <= 0)
        {
            counter = maxCounter;
        }
        counter--;
    }

    /// <summary>
    /// If no Unity ad is ready, this calls back into ShowAdForceAdMob. Because adMob was just reset
    /// to 0, that call only raises it to 1, so the loop stops after one step.
    /// </summary>
    public static void ShowAdForceUnity()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
        else
        {
            ShowAdForceAdMob();
        }

        if (counter <= 0)
        {
            counter = maxCounter;
        }
        counter--;
    }

    public static void ShowRewardVideo()
    {
        Chartboost.showRewardedVideo(CBLocation.Default);
        // rewardUp marks a pending rewarded request, which openOK uses to decide whether to show
        // the "No video" popup.
        rewardUp = true;
    }

    void Awake()
    {
        // The static fields and event handlers stay alive across scene loads because this object
        // is never destroyed.
        DontDestroyOnLoad(transform.gameObject);

        Advertisement.Initialize("UNITY_ADS_GAME_ID");

        innap = Prefs.GetBool("innap");
        counterAD = 5;

        Chartboost.didDisplayInterstitial += Chartboost_didDisplayInterstitial;
        Chartboost.didClickInterstitial += Chartboost_didClickInterstitial;
        Chartboost.didCloseInterstitial += Chartboost_didCloseInterstitial;
        Chartboost.didDismissInterstitial += Chartboost_didDismissInterstitial;
        Chartboost.didFailToLoadInterstitial += Chartboost_didFailToLoadInterstitial;
        Chartboost.didCacheInterstitial += Chartboost_didCacheInterstitial;
    }

    private void Chartboost_didCacheInterstitial(CBLocation obj)
    {
        noAd = false;
    }
    /// <summary>
    /// The first NoAdFound failure only sets noAd; a second consecutive failure falls back to
    /// ShowAdForceAdMob.
    /// </summary>
    private void Chartboost_didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        if(error == CBImpressionError.NoAdFound)
        {
            if(noAd)
            {
                ShowAdForceAdMob();
            }
            noAd = true;
        }
    }
    private void Chartboost_didDismissInterstitial(CBLocation obj)
    {
        mt.cliclLock = false;
    }
    private void Chartboost_didCloseInterstitial(CBLocation obj)
    {
        mt.cliclLock = false;
    }
    private void Chartboost_didClickInterstitial(CBLocation obj)
    {
        mt.cliclLock = false;
    }
    /// <summary>
    /// Locking input here keeps game taps from reaching objects behind the ad.
    /// </summary>
    private void Chartboost_didDisplayInterstitial(CBLocation arg)
    {
        noAd = false;
        mt.cliclLock = true;
    }
    private void ChartboostAdAgent_OnReceiveAdRewardedVideo(string location)
    {
        isVideoCached = true;
    }

    void ChartboostAdAgent_OnFailedToReceiveAdRewardedVideo(string location, string err)
    {
        openOK();

        mt.cliclLock = false;
        rewardUp = false;
        isVideoCached = false;
    }

    void ChartboostAdAgent_OnDismissScreenRewardedVideo(string location)
    {
        mt.cliclLock = false;
        rewardUp = false;
    }

    void ChartboostAdAgent_OnPresentScreenRewardedVideo(string location)
    {
        mt.cliclLock = true;
        rewardUp = false;
    }

    void ChartboostAdAgent_OnAdRewardedVideoCompleted(string location, int reward)
    {
        mt.AddMoney(reward);

        mt.cliclLock = false;
        rewardUp = false;
    }

    void ChartboostAdAgent_OnFailedToReceiveAdInterstitial(string location, string err)
    {
        if (err == "NO_AD_FOUND")
        {
            if (noAd)
            {
                ShowAdForceAdMob();
            }
            noAd = true;
        }
    }

    void ChartboostAdAgent_OnReceiveAdInterstitial(string location)
    {
        noAd = false;
    }

    void ChartboostAdAgent_OnDismissScreenInterstitial(string location)
    {
        mt.cliclLock = false;
    }

    void ChartboostAdAgent_OnAdInterstitialClicked(string location)
    {
        mt.cliclLock = false;
    }

    void ChartboostAdAgent_OnPresentScreenInterstitial(string location)
    {
        noAd = false;
        mt.cliclLock = true;
    }

    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// Shows the popup only while a rewarded request is pending, then clears rewardUp so repeated
    /// failures produce one popup.
    /// </summary>
    private static void openOK()
    {
        if(rewardUp)
        {
            win w = ((GameObject)Instantiate(Resources.Load("ok"), Vector3.zero, Quaternion.identity)).GetComponent<win>();

            w.SetWin("No video", "No videos to watch", true);

            rewardUp = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
