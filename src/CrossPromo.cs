/*
 * Drives a cross-promotion button. On enable it hides the button, downloads an XML list of games
 * from url and keeps each game element whose url attribute differs from thisBundleId. It shows the
 * button if any kept game is not installed on the Android device. Pressing the button runs Show,
 * which first pays any pending gift, then opens a CrossPromoWindow for a forced uninstalled game
 * if one exists, otherwise for the first uninstalled game. Promo progress per game is kept in
 * prefs: IsStarted is set when the player accepts the window, and Gift later pays 1000 coins once
 * that game is installed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.Advertisements;

public class CrossPromo : MonoBehaviour
{
    public string url;
    public List<Game> games;
    public string thisBundleId;
    public UnityEngine.GameObject btnElement;
    public BtnSystem btn;

    void OnEnable()
    {
        // Hidden until the downloaded list shows at least one uninstalled game.
        btnElement.SetActive(false);
        // Removed first, so a re-enable leaves one handler and a press calls Show once.
        btn.OnPress-=Show;
        btn.OnPress+=Show;
        games = new List<Game>();
        StartCoroutine(LoadXML(url));
    }

    IEnumerator LoadXML(string url)
    {
        var www = new WWW(url);
        yield return www;
        // Reset after the download, so on a network error the list stays empty and the button
        // stays hidden.
        games = new List<Game>();

        if (string.IsNullOrEmpty(www.error))
        {
            XmlDocument doc = new XmlDocument();
            // Disables resolution of external resources referenced by the downloaded XML.
            doc.XmlResolver = null;
            // LoadXml throws on malformed text, which ends the coroutine before the list is read
            // or the button shown.
            doc.LoadXml(www.text);

            XmlNodeList gameList = doc.GetElementsByTagName("game");

            XmlTextReader reader = new XmlTextReader(new StringReader(www.text));
            reader.XmlResolver = null;
    
                while (reader.Read())
                {
                    // For each game element it reads name, the url attribute as BundleId, and id.
                    // Any force attribute, whatever its value, marks the game as forced.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "game")
                    {
                        var name = reader.GetAttribute("name");
                        var _bundleId = reader.GetAttribute("url");
                        var _id = reader.GetAttribute("id");
                        var force = (reader.GetAttribute("force") != null);

                        // The running app's own entry is left out, so it is never promoted to
                        // itself.
                        if (_bundleId != thisBundleId)
                        {
                            games.Add(new Game
                            {
                                Name = name,
                                BundleId = _bundleId,
                                Id=_id,
                                isForced =force
                            });
                        }
                    }
                }

        }
        var count = games.Count(x => !x.IsInstalled);
		// Runs on every load, so a game installed since the last session pays its gift when the
		// list arrives.
		Gift();

        if(count>0)
        {
            btnElement.gameObject.SetActive(true);
        }
    }

        public void Gift()
        {
                // Only the first started-but-not-ended game is checked. If that game is not
                // installed yet, later started games wait until it is.
                var game = games.FirstOrDefault(x => x.IsStarted && !x.IsEnded);

                if (game != null && game.IsInstalled)
                {
                    // Marked ended before the dialog opens, so the reward is paid once.
                    // OpenPrizeDialog uses its default get = true, which calls item.Get and adds
                    // the 1000 coins.
                    game.IsEnded = true;

                    var item = new ProductItem
                    {
                        type = ProductItem.TypeProduct.coins,
                        intParam = 1000
                    };

                    PrizeDialog.OpenPrizeDialog(item);
                }
        }



    
    [Serializable]
    public class Game

    {
        public string Name;

        public string BundleId;

        public string Id;
        public bool isForced;

        /// <summary>
        /// Queried through the Android package manager on every access, with no caching.
        /// </summary>
        public bool IsInstalled { get { return IsAppInstalled(BundleId); } }
        public bool IsStarted
        {
            get
            {
                // Prefs keys are per game, for example StarPromo_ plus the game's bundle id.
                return Prefs.GetBool("StarPromo_" + BundleId);
            }
            set
            {
                Prefs.SetBool("StarPromo_" + BundleId, value);
            }
        }

        public bool IsEnded
        {
            get
            {
                return Prefs.GetBool("EndPromo_" + BundleId);
            }
            set
            {
                Prefs.SetBool("EndPromo_" + BundleId, value);
            }
        }
    }

    public void Show()
    {
       Gift();

        var game = games.FirstOrDefault(x => !x.IsInstalled);
		// A forced game that is not installed takes priority over the first uninstalled game in
		// list order.
		if(games.Count(x => x.isForced&& !x.IsInstalled)>0)
		{
			game = games.FirstOrDefault(x => x.isForced&& !x.IsInstalled); 
		}



        
        if (game != null)
        {
			print("Показали банер");
            CrossPromoWindow.Open(game);
        }	
        else
        {
			print("Нет игр для показа");
			// Nothing left to promote, so the button is hidden until the next enable reloads the
			// list.
			btnElement.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Returns true when the package manager gives a launch intent for bundleID. A null intent or
    /// an exception from the call, which is logged, yields false.
    /// </summary>
    public static bool IsAppInstalled(string bundleID)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        Debug.Log(" ********LaunchOtherApp ");
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (Exception ex)
        {
            Debug.Log("exception" + ex.Message);
        }


        if (launchIntent == null)
        {
            return false;
        }
        return true;
    }
}
