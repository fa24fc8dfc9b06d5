/*
 * Shows the promo window for one game. Open closes any open win window, instantiates the GetApp
 * prefab from Resources and sets its game. Start then hooks the window result and downloads the
 * game's banner, and choosing OK marks the promo started and opens the game's store page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossPromoWindow : MonoBehaviour
{
    public win win;
    public SpriteRenderer baner;
    public string baseUrl;

    public CrossPromo.Game game;

    public static CrossPromoWindow Open(CrossPromo.Game game)
    {
        var w = FindObjectOfType<win>();

        if (w != null)
        {
            w.CloseWindow();
        }
        CrossPromoWindow promoWindow = null;
        var prefab = Resources.Load<GameObject>("GetApp");

        promoWindow = Instantiate(prefab).GetComponent<CrossPromoWindow>();
        // Set right after Instantiate and before Start runs on the next frame, so LoadBaner
        // already sees the game.
        promoWindow.game = game;

        return promoWindow;
    }

    // Start is called before the first frame update
    void Start()
    {
        win.OnResult += OnResult;
        baner.sprite = null;
        StartCoroutine(LoadBaner());
    }

    IEnumerator LoadBaner()
    {
        // Id is parsed as an int and formatted with at least two digits, so id "7" gives
        // bann_07.jpg and "12" gives bann_12.jpg. int.Parse throws on a non-numeric id.
        var url  = this.baseUrl + "bann_"+int.Parse(game.Id).ToString("0#")+".jpg";
        print(url);

        var www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // On a failed download the banner keeps the null sprite set in Start.
            baner.sprite = mt.CreateSpriteFromTexture(www.texture, 100);
        }
    }


    void OnResult(win.eresult result)
    {
        if (result == win.eresult.ok)
        {
            // IsStarted is what later lets CrossPromo.Gift pay the install reward.
            game.IsStarted = true;
            Application.OpenURL("market://details?id=" + game.BundleId);
        }
    }
}
