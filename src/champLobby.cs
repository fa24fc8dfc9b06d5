/*
 * Runs the championship lobby: two scrollable leaderboards (online and top), a countdown to the
 * championship end, the score and jackpot labels and the tab switch between the lists. Start calls
 * GetOnline at once and every 10 s, and calls TimeAnalize every second. Each online reply goes to
 * ResultOnline, which updates, creates or marks for removal the rows of listOnlineUsers, sorts
 * them by position and gives each a slot, then passes the reply's nested top10 object to ResultAll
 * for listTop10Users. Rows animate themselves and call RemoveUser or RemoveUserTop once they have
 * shrunk away. Update turns dragging into scroll offsets, clamped by the lockW and lockWAll limits
 * that the layout passes recompute.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class champLobby : MonoBehaviour
{

    public GameObject Liders;
    public GameObject LidersAll;
    public GameObject LiderObj;

    /// <summary>
    /// Rows of the online list in slot order after each reply; a row marked removed stays here
    /// until it calls RemoveUser.
    /// </summary>
    private List<champLider> listOnlineUsers;
    private List<champLider> listTop10Users;

    public TextMesh scoreChips;
    public int scoreChipsOld;

    public Animator refreshOnline;
    public Animator refreshTop10;

    public Color32 EnabledTab;
    public Color32 DisabledTab;

    public GameObject OnlineList;
    public GameObject Top10List;

    public GameObject OnlineTab;
    public GameObject Top10Tab;

    private Vector2 oldMp;
    private bool selected;

    /// <summary>
    /// Current scroll of the online list, kept within 0..lockW by Update and copied into every row.
    /// </summary>
    private float offsetY;
    /// <summary>
    /// Largest allowed scroll: the slot offset of the last row, (count - 1) * row height.
    /// </summary>
    public float lockW;

    private float offsetYAll;
    public float lockWAll;

    public CalendarChamp calendar;

    /// <summary>
    /// Seconds counted since the last online reply, which resets it; TimeAnalize subtracts it from
    /// mt.secondTimeToEndChamp to get the time left.
    /// </summary>
    private int secondsTic;

    public List<gameModes> buttons;
    public int jackpot;

    public TextMesh jackpot1;
    public TextMesh jackpot2;

    public GameObject title;

    public chatUserInfo userInfo;

    public TextMesh moneyScore;

    public GameObject buttons1Day;
    public GameObject buttons7Day;

    void Start()
    {
        title.SetActive(false);

        print(mt.typeGameFromStats);
        // Only the button set for the mode held in mt.typeGameFromStats is shown; other modes show
        // neither.
        if (mt.typeGameFromStats == mt.eTypeGameFromStats.countchamp1day)
            buttons1Day.SetActive(true);
        if (mt.typeGameFromStats == mt.eTypeGameFromStats.countchamp7day)
            buttons7Day.SetActive(true);



        listOnlineUsers = new List<champLider>();
        listTop10Users = new List<champLider>();


        GetOnline();

        // These triggers follow the lists' state as loaded, before the tab setup below resets it
        // to the online list.
        if (OnlineList.activeSelf == true)
        {
            refreshOnline.SetTrigger("on");
        }
        if (Top10List.activeSelf == true)
        {
            refreshTop10.SetTrigger("off");
        }

        scoreChips.text = mt.score.ToString();

        // The first request was sent just above, so refreshes follow every 10 s after it.
        InvokeRepeating("GetOnline", 10.0F, 10.0F);

        OnlineTab.GetComponent<SpriteRenderer>().color = EnabledTab;
        Top10Tab.GetComponent<SpriteRenderer>().color = DisabledTab;

        OnlineList.SetActive(true);
        Top10List.SetActive(false);




        InvokeRepeating("TimeAnalize", 1.0F, 1.0F);
        TimeAnalize();//Вызываем 1 раз сразу без ожидания

        if (mt.fox != null)
        {
            mt.fox.OnGetChampOnlineResult += ResultOnline;
        }

        if (mt.fox != null)
        {
            mt.fox.OnGetChampResult += ResultAll;
        }
    }


    /// <summary>
    /// Chooses among three cases by the time left. Below zero, the end message shows and every mode
    /// button is locked. With at least one whole day left, it shows 7 minus the days left, so 3
    /// days 5 hours gives 4; this branch reads mt.secondTimeToEndChamp without subtracting
    /// secondsTic. With less than a day left, the label shows the TimeSpan as hh:mm:ss, so 5000 s
    /// gives 01:23:20.
    /// </summary>
    void TimeAnalize()
    {
        if (TimeSpan.FromSeconds(mt.secondTimeToEndChamp - secondsTic).TotalDays < 0)
        {
            calendar.setHour(loc.get("ChampionshipIsOver"));
            foreach (gameModes game in buttons)
            {
                game.isLocked = true;
            }
        }
        else
            if (TimeSpan.FromSeconds(mt.secondTimeToEndChamp).Days > 0)
        {

            calendar.setDay(7 - (TimeSpan.FromSeconds(mt.secondTimeToEndChamp).Days));
        }
        else
            if (TimeSpan.FromSeconds(mt.secondTimeToEndChamp).Days == 0)
            {
                TimeSpan duration = TimeSpan.FromSeconds(mt.secondTimeToEndChamp - secondsTic);
                calendar.setHour(loc.get("leftDays") + " - " + duration);
            }



        // Advanced after the display, so the first call after a reply uses the reply value as it
        // is.
        secondsTic++;
    }

    /// <summary>
    /// Called once from Start and then every 10 s by InvokeRepeating.
    /// </summary>
    private void GetOnline()
    {
        fox.getRaitingChampV2(mt.champIDOpen);
        fox.GetScoreChamp(0);
    }

    void OnDestroy()
    {
        if (mt.fox != null)
        {
            mt.fox.OnGetChampResult -= ResultAll;
        }

        if (mt.fox != null)
        {
            mt.fox.OnGetChampOnlineResult -= ResultOnline;
        }
        // Sends fox.PushButtonChamp(-1) on leaving the lobby, and only when mt.fox exists.
        if (mt.fox != null)
        {
            fox.PushButtonChamp(-1);
        }
    }

    /// <summary>
    /// Replaces up to count separators, starting with the one after part index position. The string
    /// is split on oldStr with empty parts dropped, so repeated or edge separators vanish, and a
    /// string with one part comes back unchanged. With "big red cat", " ", "\n", 0, 1: big is
    /// followed by "\n", red keeps " " because count is used up, and cat is last and gets nothing,
    /// giving "big\nred cat".
    /// </summary>
    private string Replace(string str, string oldStr, string newStr, int position, int count)
    {
        string result = str;
        string[] arr = str.Split(new string[] { oldStr }, StringSplitOptions.RemoveEmptyEntries);
        int index = 0;
        int replace = 0;

        if (arr.Length > 1)
        {

            result = string.Empty;

            foreach (string part in arr)
            {
                if (index >= position && replace < count)
                {
                    result += part + newStr;
                    replace++;
                }
                else
                {
                    // The last part gets no separator after it.
                    if (index + 1 < arr.Length)
                        result += part + oldStr;
                    else
                        result += part;
                }

                index++;
            }

        }
        return result;
    }

    void ResultOnline(SFSObject obj)
    {
        // Restarts the countdown's seconds from this reply's time.
        secondsTic = 0;

        if (OnlineList.activeSelf == true)
        {
            refreshOnline.SetTrigger("off");
        }



        int i = 0;

        ISFSObject myData = obj.GetSFSObject("me");

        // First pass: rows already shown for a login get fresh level, score and position, and
        // logins not yet shown get a new row.
        foreach (SFSObject userData in obj.GetSFSArray("users"))
        {
            bool isNew = true;

            foreach (champLider user in listOnlineUsers)
            {
                if (user.login == userData.GetUtfString("login"))
                {
                    isNew = false;
                    user.level.text = userData.GetInt("level").ToString();
                    user.score.text = userData.GetInt("score").ToString();
                    user.num.text = userData.GetInt("position").ToString();

                    user.numPos = userData.GetInt("position");
                }
            }

            if (isNew == true)
            {
                GameObject row = (GameObject)Instantiate(LiderObj, Vector2.zero, Quaternion.identity);
                champLider userScript = row.GetComponent<champLider>();
                userScript.chmpl = this;

                userScript.NamePlayer.text = Replace(userData.GetUtfString("name"), " ", "\n", 0, 1);
                userScript.level.text = userData.GetInt("level").ToString();
                userScript.score.text = userData.GetInt("score").ToString();
                userScript.login = userData.GetUtfString("login");
                userScript.num.text = userData.GetInt("position").ToString();
                userScript.numPos = userData.GetInt("position");

                row.transform.parent = Liders.transform;
                // New rows start below all current rows: with row height 0.6 and two rows, y =
                // 1.47 - 2 * 0.6 = 0.27. oldPos equals newPos here; the layout pass below then
                // moves the row to its sorted slot.
                row.transform.localPosition = new Vector2(0, 1.47f - (listOnlineUsers.Count) * userScript.width);

                userScript.oldPos = row.transform.localPosition;
                userScript.newPos = userScript.oldPos;

                row.transform.localScale = LiderObj.transform.localScale;

                // Takes the current scroll so it lines up with the other rows.
                userScript.offsetY = offsetY;

                userScript.maxwidth = userScript.width;

                // The player's own row gets the highlight colours.
                if (userScript.login == myData.GetUtfString("login"))
                {
                    userScript.farsh.GetComponent<SpriteRenderer>().color = userScript.myPos;
                    userScript.NamePlayer.color = userScript.myTextPos;
                    userScript.score.color = userScript.myTextPos;
                    userScript.num.color = userScript.myTextPos;
                }

                userScript.userInfo = userInfo;

                listOnlineUsers.Add(userScript);
                i++;
            }

        }

        // Rows whose login is missing from this reply start shrinking; they leave the list only
        // when their shrink finishes.
        foreach (champLider user in listOnlineUsers)
        {
            bool inReply = false;

            foreach (SFSObject userData in obj.GetSFSArray("users"))
            {
                if (user.login == userData.GetUtfString("login"))
                {
                    inReply = true;
                }
            }

            if (inReply == false)
            {
                user.removed = true;
            }
        }

        // Compare orders rows by numPos ascending.
        listOnlineUsers.Sort(Compare);

        i = 0;
        foreach (champLider user in listOnlineUsers)
        {
            // localPosition includes the scroll offset, so it is subtracted to get the unscrolled
            // start of the slide; slot i sits at 1.47 - i * row height.
            user.oldPos = new Vector2(user.transform.localPosition.x, user.transform.localPosition.y - offsetY);
            user.newPos = new Vector2(0, 1.47f - (i) * user.maxwidth);

            user.newTime = Time.time + user.TimeTrans;

            // After the loop, lockW holds the last slot's offset, which is the scroll limit.
            lockW = (i) * user.maxwidth;

            i++;
        }

        // The online reply also carries the top list, as a nested top10 object.
        ResultAll(obj.GetSFSObject("top10") as SFSObject);
    }


    /// <summary>
    /// Runs the same pass as ResultOnline for the top list, using offsetYAll, lockWAll and
    /// LidersAll, and is also attached to the OnGetChampResult event. Its rows are flagged top10 so
    /// that their removal goes to RemoveUserTop.
    /// </summary>
    void ResultAll(SFSObject obj)
    {
        if (Top10List.activeSelf == true)
        {
            refreshTop10.SetTrigger("off");
        }

        int i = 0;

        ISFSObject myData = obj.GetSFSObject("me");

        foreach (SFSObject userData in obj.GetSFSArray("users"))
        {
            bool isNew = true;

            foreach (champLider user in listTop10Users)
            {
                if (user.login == userData.GetUtfString("login"))
                {
                    isNew = false;
                    user.level.text = userData.GetInt("level").ToString();
                    user.score.text = userData.GetInt("score").ToString();
                    user.num.text = userData.GetInt("position").ToString();

                    user.numPos = userData.GetInt("position");
                }
            }

            if (isNew == true)
            {
                GameObject row = (GameObject)Instantiate(LiderObj, Vector2.zero, Quaternion.identity);
                champLider userScript = row.GetComponent<champLider>();
                userScript.chmpl = this;

                userScript.NamePlayer.text = Replace(userData.GetUtfString("name"), " ", "\n", 0, 1);
                userScript.level.text = userData.GetInt("level").ToString();
                userScript.score.text = userData.GetInt("score").ToString();
                userScript.login = userData.GetUtfString("login");
                userScript.num.text = userData.GetInt("position").ToString();
                userScript.numPos = userData.GetInt("position");

                row.transform.parent = LidersAll.transform;
                row.transform.localPosition = new Vector2(0, 1.47f - (listTop10Users.Count) * userScript.width);

                userScript.oldPos = row.transform.localPosition;
                userScript.newPos = userScript.oldPos;

                row.transform.localScale = LiderObj.transform.localScale;

                userScript.offsetY = offsetYAll;

                userScript.maxwidth = userScript.width;

                userScript.top10 = true;

                if (userScript.login == myData.GetUtfString("login"))
                {
                    userScript.farsh.GetComponent<SpriteRenderer>().color = userScript.myPos;
                    userScript.NamePlayer.color = userScript.myTextPos;
                    userScript.score.color = userScript.myTextPos;
                    userScript.num.color = userScript.myTextPos;
                }

                userScript.userInfo = userInfo;

                listTop10Users.Add(userScript);
                i++;
            }

        }

        foreach (champLider user in listTop10Users)
        {
            bool inReply = false;

            foreach (SFSObject userData in obj.GetSFSArray("users"))
            {
                if (user.login == userData.GetUtfString("login"))
                {
                    inReply = true;
                }
            }

            if (inReply == false)
            {
                user.removed = true;
            }
        }

        listTop10Users.Sort(Compare);

        i = 0;
        foreach (champLider user in listTop10Users)
        {
            // A destroyed Unity object compares equal to null here; i still advances, so its slot
            // is left empty.
            if (user != null)
            {
                user.oldPos = new Vector2(user.transform.localPosition.x, user.transform.localPosition.y - offsetYAll);
                user.newPos = new Vector2(0, 1.47f - (i) * user.maxwidth);

                user.newTime = Time.time + user.TimeTrans;

                lockWAll = (i) * user.maxwidth;
            }
            i++;
        }
    }

    /// <summary>
    /// Ascending by numPos: positions 3 and 7 give -4, so 3 sorts first.
    /// </summary>
    int Compare(champLider a, champLider b)
    {
        return a.numPos - b.numPos;
    }

    /// <summary>
    /// Called by a row once it has shrunk to zero; the remaining rows slide up to close the gap,
    /// and lockW is recomputed.
    /// </summary>
    public void RemoveUser(champLider user)
    {
        listOnlineUsers.Remove(user);

        int i = 0;
        foreach (champLider cd in listOnlineUsers)
        {
            cd.oldPos = new Vector2(cd.transform.localPosition.x, cd.transform.localPosition.y - offsetY);
            cd.newPos = new Vector2(0, 1.47f - (i) * cd.maxwidth);

            cd.newTime = Time.time + cd.TimeTrans;

            lockW = (i) * cd.maxwidth;

            i++;
        }
    }

    public void RemoveUserTop(champLider user)
    {
        listTop10Users.Remove(user);

        int i = 0;
        foreach (champLider cd in listTop10Users)
        {
            cd.oldPos = new Vector2(cd.transform.localPosition.x, cd.transform.localPosition.y - offsetYAll);
            cd.newPos = new Vector2(0, 1.47f - (i) * cd.maxwidth);

            cd.newTime = Time.time + cd.TimeTrans;

            lockWAll = (i) * cd.maxwidth;

            i++;
        }
    }

    void Update()
    {
        // Labels are rewritten only when the value changes.
        if (mt.score != scoreChipsOld)
        {
            scoreChips.text = mt.score.ToString();
            scoreChipsOld = mt.score;
        }

        // Both jackpot labels use the same spaced digit grouping, so 1234567 shows as "1 234 567".
        if (mt.jackpotChamp != jackpot)
        {
            jackpot1.text = mt.jackpotChamp.ToString("# ### ###").Trim(); ;
            jackpot2.text = mt.jackpotChamp.ToString("# ### ###").Trim();
            jackpot = mt.jackpotChamp;
        }

        Vector3 mousePosition3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // A drag can start only with a press inside the list area, x between -4 and 0 and y
        // between -2.12 and 1.9 in world units; it lasts until release, wherever the pointer goes.
        if (Input.GetMouseButtonDown(0) && mousePosition3.x > -4 && mousePosition3.x < 0 && mousePosition3.y < 1.9 && mousePosition3.y > -2.12)
        {
            selected = true;
            oldMp = mousePosition3;
        }

        if (Input.GetMouseButtonUp(0))
        {
            selected = false;
        }

        if (selected == true)
        {
            if (OnlineList.activeSelf == true)//Local list            
            {
                // Moving the pointer up raises the offset by the same world distance, clamped to
                // 0..lockW: at 2.9 with lockW 3, a 0.5 upward move gives 3.4, which is clamped to
                // 3. Rows apply the new offset in their own Update.
                offsetY -= oldMp.y - mousePosition3.y;
                if (offsetY <= 0)
                    offsetY = 0;
                if (offsetY >= lockW)
                    offsetY = lockW;
                foreach (champLider user in listOnlineUsers)
                {
                    user.offsetY = offsetY;
                }
            }

            if (Top10List.activeSelf == true)//Glocal list
            {
                offsetYAll -= oldMp.y - mousePosition3.y;
                if (offsetYAll <= 0)
                    offsetYAll = 0;
                if (offsetYAll >= lockWAll)
                    offsetYAll = lockWAll;
                foreach (champLider user in listTop10Users)
                {
                    user.offsetY = offsetYAll;
                }
            }
            // The start point moves each frame, so each frame adds only its own movement.
            oldMp = mousePosition3;
        }


        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector3.forward);
            // Pressing a tab switches colours and lists only when its list is hidden; pressing the
            // tab already shown changes nothing.
            if (hit.collider != null)
            {
                if (hit.collider.gameObject == OnlineTab && OnlineList.activeSelf == false)
                {
                    OnlineTab.GetComponent<SpriteRenderer>().color = EnabledTab;
                    Top10Tab.GetComponent<SpriteRenderer>().color = DisabledTab;

                    OnlineList.SetActive(true);
                    Top10List.SetActive(false);
                }


                if (hit.collider.gameObject == Top10Tab && Top10List.activeSelf == false)
                {
                    OnlineTab.GetComponent<SpriteRenderer>().color = DisabledTab;
                    Top10Tab.GetComponent<SpriteRenderer>().color = EnabledTab;

                    Top10List.SetActive(true);
                    OnlineList.SetActive(false);
                }
            }
        }
    }
}
