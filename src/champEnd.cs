/*
 * Shows the end-of-championship results screen and grants the player's placement rewards. Start
 * attaches OnGetLidersChampOfEnd to mt.fox and sends fox.getLidersChampOfEnd. When "endchamp" is
 * true, the reply fills the player's own row and the top rows, runs SetBonus and plays the "on"
 * animation; when it is false, the handler goes straight to NextMenu. SetBonus picks one reward
 * tier by position, writes the reward text into cbonus and sets isBonus. NextMenu reads isBonus to
 * choose between BonusMenu and StartMenu, and a click on button also calls it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class champEnd : MonoBehaviour
{
    /// <summary>
    /// Rows for the top places, indexed by position minus one; a reply entry whose position falls
    /// outside 1..users.Count gets no row.
    /// </summary>
    public List<champLider> users;
    /// <summary>
    /// The player's own row, filled from the reply's "me" object and hidden when the player also
    /// appears among the users rows.
    /// </summary>
    public champLider me;
    public Animator anim;
    public GameObject button;

    public GameObject StartMenu;
    public GameObject BonusMenu;

    public champBonus cbonus;

    /// <summary>
    /// Set only by SetBonus when a reward tier applies, so a click that comes before the reply
    /// leads to StartMenu.
    /// </summary>
    public bool isBonus;

    // Use this for initialization
    void Start()
    {
        // The handler is attached before the request goes out, so the reply reaches it; nothing is
        // requested when mt.fox is null.
        if (mt.fox != null)
        {
            mt.fox.OnGetLidersChampOfEnd += OnGetLidersChampOfEnd;
            fox.getLidersChampOfEnd();
        }
    }

    void OnDestroy()
    {
        if (mt.fox != null)
        {
            mt.fox.OnGetLidersChampOfEnd -= OnGetLidersChampOfEnd;
        }
    }

    void OnGetLidersChampOfEnd(SFSObject prm)
    {
        // Detaches itself first so the screen reacts to only one reply.
        mt.fox.OnGetLidersChampOfEnd -= OnGetLidersChampOfEnd;
        if (prm.GetBool("endchamp") == true)
        {

            ISFSObject myData = prm.GetSFSObject("me");
            me.login = myData.GetUtfString("login");
            me.score.text = myData.GetInt("score").ToString();
            me.num.text = myData.GetInt("position").ToString();
            me.NamePlayer.text = myData.GetUtfString("name").Replace(" ", "\n");
            me.LoadPhoto();


            // Rewards are granted before the rows are filled, from the player's position and score
            // and the reply's jackpot and id.
            int pos = myData.GetInt("position");
            int jackpot = prm.GetInt("jackpot");
            int score = myData.GetInt("score");
            int id = prm.GetInt("id");
            SetBonus(pos, jackpot, score,id);

            foreach (SFSObject userData in prm.GetSFSArray("users"))
            {
                // The player is already shown in a top row, so the separate own row is hidden.
                if (myData.GetUtfString("login") == userData.GetUtfString("login"))
                {
                    me.gameObject.SetActive(false);
                }
                // Server positions start at 1: position 1 fills users[0].
                int i = userData.GetInt("position")-1;
                if (i >= 0 && i < users.Count)
                {
                    users[i].login = userData.GetUtfString("login");
                    users[i].score.text = userData.GetInt("score").ToString();
                    users[i].num.text = userData.GetInt("position").ToString();
                    users[i].NamePlayer.text = userData.GetUtfString("name").Replace(" ", "\n");
                    users[i].LoadPhoto();
                }
            }

            anim.SetTrigger("on");
        }
        else
        {
            NextMenu();
        }

    }

    /// <summary>
    /// Closes this screen and opens the next one; isBonus decides which.
    /// </summary>
    void NextMenu()
    {
        if (!isBonus)
            StartMenu.SetActive(true);
        else
            BonusMenu.SetActive(true);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The position ranges below don't overlap, so at most one tier runs and writes cbonus.info.
    /// Each share uses integer division: a jackpot of 1000 gives 1000, 500, 333, 200 or 100 coins
    /// for places 1, 2, 3, 4 to 10 and 11 to 100. A position above 100 pays a flat 1000, but only
    /// with a score of at least 500; any other position, including 0 or less, grants nothing and
    /// leaves isBonus false.
    /// </summary>
    void SetBonus(int pos, int jackpot,int score, int id)
    {
        if (pos == 1)
        {
            mt.AddMoney(jackpot);
            mt.AddHints(100);
            GetFunny();
            cbonus.isWin1 = true;
            isBonus = true;
            cbonus.info.text = string.Empty;
            // The "# ### ###" format groups digits with spaces, so 1234567 becomes "1 234 567";
            // Trim removes the leading blanks left by unused placeholders, so 500 shows as "500".
            cbonus.info.text += "1. " + jackpot.ToString("# ### ###").Trim() + " " + loc.get("coins2") + "\n";
            cbonus.info.text += "2. 100 " + loc.get("hits") + "\n";
            cbonus.info.text += "3. Fun " + loc.get("skins");
        }
        if (pos == 2)
        {
            mt.AddMoney(jackpot/2);
            mt.AddHints(100);
            GetFunny();
            cbonus.isWin2 = true;
            isBonus = true;
            cbonus.info.text = string.Empty;
            cbonus.info.text += "1. " + (jackpot/2).ToString("# ### ###").Trim() + " " + loc.get("coins2") + "\n";
            cbonus.info.text += "2. 100 " + loc.get("hits") + "\n";
            cbonus.info.text += "3. Fun " + loc.get("skins");
        }
        if (pos == 3)
        {
            mt.AddMoney(jackpot/3);
            mt.AddHints(100);
            GetFunny();
            cbonus.isWin3 = true;
            isBonus = true;
            cbonus.info.text = string.Empty;
            cbonus.info.text += "1. " + (jackpot/3).ToString("# ### ###").Trim() + " " + loc.get("coins2") + "\n";
            cbonus.info.text += "2. 100 " + loc.get("hits") + "\n";
            cbonus.info.text += "3. Fun " + loc.get("skins");
        }
        if (pos > 3 && pos < 11)
        {
            mt.AddHints(100);
            GetFunny();
            mt.AddMoney(jackpot / 5);
            cbonus.isTop10 = true;
            isBonus = true;
            cbonus.info.text = string.Empty;
            cbonus.info.text += "1. " + (jackpot/5).ToString("# ### ###").Trim() + " " + loc.get("coins2") + "\n";
            cbonus.info.text += "2. 100 " + loc.get("hits") + "\n";
            cbonus.info.text += "3. Fun " + loc.get("skins");
        }
        // Places 11 to 100 get no hints, so the skins line is numbered 2.
        if (pos > 10 && pos < 101)
        {
            GetFunny();
            mt.AddMoney(jackpot / 10);
            cbonus.isTop100 = true;
            isBonus = true;
            cbonus.info.text = string.Empty;
            cbonus.info.text += "1. " + (jackpot/10).ToString("# ### ###").Trim() + " " + loc.get("coins2") + "\n";
            cbonus.info.text += "2. Fun " + loc.get("skins");
        }
        if (pos > 100 && score >= 500)
        {
            mt.AddMoney(1000);
            cbonus.isScore500 = true;
            isBonus = true;
            cbonus.info.text = string.Empty;
            cbonus.info.text += "1. " + 1000.ToString("# ### ###").Trim() + " " + loc.get("coins2") + "\n";
        }

        // Only the top three submit their score, and only when the googlePlay preference is 1; id
        // selects one of two leaderboards, and any other id submits nothing.
        if (pos == 1 || pos == 2 || pos == 3)
        {
            if (PlayerPrefs.GetInt("googlePlay") == 1)
            {
                if (id == 1)
                    SA_Singleton<GooglePlayManager>.instance.SubmitScoreById("YOUR_LEADERBOARD_ID_1", score);
                if (id == 2)
                    SA_Singleton<GooglePlayManager>.instance.SubmitScoreById("YOUR_LEADERBOARD_ID_2", score);
            }
        }
    }

    /// <summary>
    /// Sets ten isBuy- preferences to 1; every tier calls it except the score-500 one.
    /// </summary>
    void GetFunny()
    {
        PlayerPrefs.SetInt("isBuy-d3D1", 1);
        PlayerPrefs.SetInt("isBuy-d3D2", 1);
        PlayerPrefs.SetInt("isBuy-d3D3", 1);
        PlayerPrefs.SetInt("isBuy-d3D5", 1);
        PlayerPrefs.SetInt("isBuy-d3D6", 1);
        PlayerPrefs.SetInt("isBuy-d3D9", 1);
        PlayerPrefs.SetInt("isBuy-d3D10", 1);
        PlayerPrefs.SetInt("isBuy-premium3", 1);
        PlayerPrefs.SetInt("isBuy-premium5", 1);
        PlayerPrefs.SetInt("isBuy-premium6", 1);
    }

    void Update()
    {
        // Casts from the clicked world point along +Z and reacts only when the first collider hit
        // is button itself.
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector3.forward);
            if (hit.collider != null && hit.collider.gameObject == button)
            {
                NextMenu();
            }
        }
    }
}
