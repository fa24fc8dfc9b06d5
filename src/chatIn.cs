/*
 * Runs one chat view for the channel idChat. Start loads Chat's stored history and subscribes for
 * new messages, and CreateMessage turns each message into a chatMessage bubble in messages. Update
 * stacks the bubbles downward from the scroll offset position, handles taps and drags, and hides
 * bubbles outside the visible band. filter is empty for all languages or holds one language name,
 * and changing it rebuilds the list. Scroll targets set by new messages and by release are eased
 * in FixedUpdate through oldPos, newPos and newTime.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class chatIn : MonoBehaviour {    
    public string idChat;
    public string filter;
    public GameObject messagePrefab;
    public InputField input;
    public GameObject button;
    public SpriteRenderer button_sprite;

    private Vector3 mp;
    private Vector3 oldmp;

    public List<chatMessage> messages;
    /// <summary>
    /// position is the scroll offset: Update puts the first bubble's top at position + normalPos.
    /// </summary>
    public float position;
    /// <summary>
    /// Content whose total bubble height exceeds maxY becomes draggable. upY is the lowest position
    /// a release springs back to.
    /// </summary>
    public float maxY = 4;
    public float upY = 3;
    public float normalPos;
    
    /// <summary>
    /// While this is true, each new message eases the view to the end. A drag that moves the
    /// pointer turns it off, and an over-scroll release turns it back on.
    /// </summary>
    public bool autoscorll = true;

    Vector2 oldPos;
    Vector2 newPos;
    float newTime;

    public bool isScrollable;

    public GameObject flagButton;
    public GameObject globalButton;
    public SpriteRenderer globalButtonSPR;

    public chatUserInfo info;

    public SpriteRenderer flag;
    public Sprite rus;
    public Sprite eng;
    public Sprite che;
    public Sprite germ;
    public Sprite ispan;
    public Sprite ukr;
    public Sprite port;
    public Sprite slovak;
    public Sprite french;

    bool clickTry;
    Vector3 clickPos;

    /// <summary>
    /// Static, so every chat view shares it. It is false while the user info panel is open, which
    /// disables the input field and taps on bubbles. Start sets it back to true.
    /// </summary>
    public static bool activeButton;

    // Use this for initialization
    void Start () {        
        button_sprite = button.GetComponent<SpriteRenderer>();
        // FixBlink changes the caret only if that child exists by the time the 0.3 s delay ends.
        Invoke("FixBlink", 0.3f);                
        Chat.OnReciveMessage += OnReciveMessages;
        // Fills the view with history from Chat before live messages arrive, under the same filter.
        foreach (var x in Chat.GetMessages())
        {
            lock (messages)
            {
                if (x.id == idChat && (filter == string.Empty || filter == x.lang))
                {
                    CreateMessage(x.text, x.login, x.name, x.time, x.lang, x.level, x.likes);
                }
            }
        }
        SetFlag();
        activeButton = true;        
    }

    void OnDestroy()
    {
        Chat.OnReciveMessage -= OnReciveMessages;
    }    

    void OnReciveMessages(Chat.Message message)
    {
        // Same rule as the history load: a message for this channel shows when no filter is set or
        // when its language equals the filter.
        lock (messages)                
            if (message.id == idChat && filter == string.Empty)        
            {                
                CreateMessage(message.text, message.login, message.name, message.time, message.lang, message.level, message.likes);
            }
            else if (message.id == idChat && filter == message.lang)
            {
                CreateMessage(message.text, message.login, message.name, message.time, message.lang, message.level, message.likes);
            }
    }
    
    void FixBlink()
    {                        
        // GetComponentInChildren returns the input's own RectTransform first, and iterating a
        // Transform visits its direct children, so this loop searches the input field's children
        // by name.
        foreach(RectTransform x in input.GetComponentInChildren<RectTransform>())
        {            
            if (x.name == "InputField Input Caret")
            {                
                x.pivot = new Vector2(0.5f, 1.7f);
            }                
        }                    
    }
    public void CreateMessage(string text, string login, string name, string time, string lang, int level, int likes)
    {
        Vector3 spawnPos = Vector3.zero;
        lock (messages)
        {
            // The spawn point only matters until the next Update, which repositions every bubble
            // from position.
            if (messages.Count > 0 && messages[messages.Count - 1] != null)
                spawnPos = new Vector3(0, messages[messages.Count - 1].transform.position.y + messages[messages.Count - 1].width);
        }        
        var go = Instantiate(messagePrefab, spawnPos, Quaternion.identity) as GameObject;
        var bubble = go.GetComponent<chatMessage>();        
        bubble.message.text = text;
        bubble.userName.text = name;
        bubble.time.text = time;
        bubble.login = login;
        // CalcWidth sets width, and GetMaxW below reads it for this bubble as well.
        bubble.CalcWidth();
        messages.Add(bubble);
        bubble.LoadPhoto();
        bubble.flag.sprite = GetLangIcon(lang);                     
        bubble.level.text = level.ToString();
        bubble.likes.text = likes.ToString();

        // If content is taller than maxY, the view follows new messages only while autoscroll is
        // on; content that still fits always eases to the new total. A newTime 0.1 s ahead makes
        // FixedUpdate start halfway through its 0.2 s ease.
        if (GetMaxW()> maxY)
        {
            if (autoscorll)
            {
                newTime = Time.time + 0.1f;
                oldPos = new Vector2(0, position);
                newPos = new Vector2(0, GetMaxW());
            }
        }
        else
        {
            newTime = Time.time + 0.1f;
            oldPos = new Vector2(0, position);
            newPos = new Vector2(0, GetMaxW());
        }
    }

    public void SendMessageToChat()
    {                        
        // Whitespace-only input sends nothing and plays the button's error animation.
        if (input.text.Trim().Length > 0)
        {
            fox.SendToChat(input.text.Trim(), idChat);
            input.text = string.Empty;
            this.button.GetComponent<Animator>().SetTrigger("push");
        }
        else
            this.button.GetComponent<Animator>().SetTrigger("error");
    }

    /// <summary>
    /// Eases position from oldPos to newPos over 0.2 s, ending at newTime. Example: newTime =
    /// Time.time + 0.1 gives progress = 0.5, so the move starts halfway; once progress is past 1, the
    /// interpolation stops.
    /// </summary>
    void FixedUpdate()
    {
        float maxTime = 0.2f;
        float timeLeft = newTime - Time.time;
        float progress = 1 - timeLeft / maxTime;
        if (progress <= 1)
        {
            position = Vector2.Lerp(oldPos, newPos, progress).y;
        }        
    }

    /// <summary>
    /// Sums all bubble heights, giving 0 when the list is empty. The result is also the scroll
    /// position that puts the last bubble's bottom at normalPos.
    /// </summary>
    public float GetMaxW()
    {
        float y = 0;        
        for(int i = 0; i < messages.Count; i++)
        {            
            y+= messages[i].width;
        }
        return y;
    }
    
    /// <summary>
    /// Destroys and clears every bubble first, then rebuilds from Chat's history, so messages
    /// matches the scene. This version takes every language; SetLangMessages takes only those equal
    /// to filter.
    /// </summary>
    public void SetAllMessages()
    {
        lock (messages)
        {
            foreach (var x in messages)
            {
                Destroy(x.gameObject);
            }
            messages.Clear();
        }
        foreach (var x in Chat.GetMessages())
        {
            lock (messages)
            {
                if (x.id == idChat)
                {
                    CreateMessage(x.text, x.login, x.name, x.time, x.lang, x.level, x.likes);
                }
            }
        } 
    }

    public void SetLangMessages()
    {
        lock (messages)
        {
            foreach (var x in messages)
            {
                Destroy(x.gameObject);
            }
            messages.Clear();
        }
        foreach (var x in Chat.GetMessages())
        {
            lock (messages)
            {
                if (x.id == idChat && filter == x.lang)
                {
                    CreateMessage(x.text, x.login, x.name, x.time, x.lang , x.level, x.likes);
                }
            }
        } 
    }

    // Update is called once per frame
    void Update()
    {
        // The input is disabled while mt.cliclLock is set; otherwise it follows activeButton.
        input.interactable = !mt.cliclLock;
        if (!mt.cliclLock)
            input.interactable = activeButton;

        if (input.text.Trim().Length > 0)
            button_sprite.color = new Color32(255, 255, 255, 255);
        else
            button_sprite.color = new Color32(255, 255, 255, 150);

        // The tints show the active filter: with no filter the global button is solid and the flag
        // faded, and with a language filter it's the reverse.
        if (filter == string.Empty)
        {
            globalButtonSPR.color = new Color32(45, 45, 45, 255);
            flag.color = new Color32(255, 255, 255, 30);
        }
        else
        {
            globalButtonSPR.color = new Color32(45, 45, 45, 30);
            flag.color = new Color32(255, 255, 255, 255);
        }

        // Each bubble's top sits at the previous bubble's bottom (its y minus its width). For
        // example, position 2, normalPos 1 and widths 1.5 and 2 put the tops at 3 and 1.5, and a
        // third bubble at -0.5.
        int x = 0;
        float w = 0;
        foreach (var m in messages)
        {
            if (x == 0)
                m.transform.position = new Vector2(0, position + normalPos + w);
            else
                m.transform.position = new Vector2(0, w);

            w = m.transform.position.y - m.width;

            x++;
        }

        mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            var hitt = Physics2D.Raycast(mp, Vector3.forward);
            if (hitt.collider != null)
            {
                if (hitt.collider.gameObject == this.button)
                {
                    SendMessageToChat();
                }
                if (hitt.collider.gameObject == this.globalButton)
                {
                    // The filter buttons rebuild only when the filter actually changes, so
                    // repeated taps on the same button do nothing.
                    if (filter != string.Empty)
                    {
                        filter = string.Empty;
                        SetAllMessages();
                    }
                }
                if (hitt.collider.gameObject == this.flagButton)
                {
                    if (filter != loc.default_language.ToString())
                    {
                        filter = loc.default_language.ToString();
                        SetLangMessages();
                    }
                }
            }
            // A drag scrolls only if the press starts inside this world-space rectangle.
            if (mp.x > -3.8f && mp.x < 4.5f && mp.y < 2.2f && mp.y > -1.24f)
            {
                isScrollable = true;
            }
            oldmp = mp;            

            clickTry = true;
            clickPos = mp;
        }
        if (Input.GetMouseButton(0))
            if (isScrollable)
            {
               
                // Content within maxY can't be dragged. Each frame adds the pointer's y movement
                // since the last frame to position, and any real movement turns autoscroll off.
                if (GetMaxW() > maxY)
                {
                    float f = (mp.y - oldmp.y);                    
                    if (f != 0)
                        autoscorll = false;
                    position += f;
                    oldmp = mp;
                }
            }
        // Once the pointer moves more than 0.1 world units from the press point, the gesture
        // counts as a drag rather than a tap.
        if (Vector2.Distance(mp, clickPos) > 0.1f)
            clickTry = false;
        if (Input.GetMouseButtonUp(0))
        {              
            isScrollable = false;
            // Release springs back over 0.2 s, with progress starting at 0. Below upY the view
            // eases to upY. Past the end it eases to the total height and turns autoscroll back
            // on: with total 10, normalPos 1 and position 12, 11 > 10, so it eases to 10.
            if (GetMaxW() > maxY)
            {
                if (position < upY)
                {                    
                    newTime = Time.time + 0.2f;
                    oldPos = new Vector2(0, position);
                    newPos = new Vector2(0, upY);
                }
                if (position - normalPos > GetMaxW())
                {                                        
                    newTime = Time.time + 0.2f;
                    oldPos = new Vector2(0, position);
                    newPos = new Vector2(0, GetMaxW());
                    autoscorll = true;
                }
            }
            // A tap counts only if no info panel is open, and only on a collider whose parent
            // holds a chatMessage bubble.
            if (clickTry)
            {            
                var hit = Physics2D.Raycast(mp, Vector3.forward);
                if (hit.collider != null && activeButton)
                {                    
                    if (hit.collider.gameObject.transform.parent.GetComponent<chatMessage>() != null)
                    {
                        var sender = hit.collider.gameObject.transform.parent.GetComponent<chatMessage>();                        
                        if (hit.collider.tag == "nameZone")
                        {
                            input.text += sender.userName.text + ",";
                        }
                        if (hit.collider.tag == "photoZone")
                        {
                            // Opens the info panel for that sender and sets activeButton to false,
                            // which blocks input and further taps until it is set true again.
                            activeButton = false;
                            info.GetComponent<Animator>().SetTrigger("chat");
                            info.NameUser.text = sender.userName.text;
                            info.login = sender.login;
                            info.SetUserInfo();                            
                        }                        
                    }
                }
            }
        }
        // Bubbles wholly outside the band from y -4 to 4 are deactivated, and bubbles overlapping
        // it are reactivated. For example, a top of 5 and width 0.5 put the bottom at 4.5, which
        // is above 4, so the bubble is hidden.
        foreach (var bubble in messages)
        {                        
            if (bubble.transform.position.y < -4 || bubble.transform.position.y - bubble.width > 4)
            {
                bubble.gameObject.SetActive(false);
            }
            if (bubble.transform.position.y > -4)                
                if (bubble.transform.position.y - bubble.width < 4)
                {
                    bubble.gameObject.SetActive(true);
                }
        }
}

    /// <summary>
    /// Matches lang against SystemLanguage names such as "Russian". Any other value returns null,
    /// which leaves the bubble's flag blank.
    /// </summary>
    Sprite GetLangIcon(string lang)
    {
        Sprite flagN = null;         
        string RU = SystemLanguage.Russian.ToString();
        string EN = SystemLanguage.English.ToString();
        string CH = SystemLanguage.Czech.ToString();
        string GE = SystemLanguage.German.ToString();
        string IS = SystemLanguage.Spanish.ToString();
        string UK = SystemLanguage.Ukrainian.ToString();
        string PO = SystemLanguage.Portuguese.ToString();
        string SL = SystemLanguage.Slovak.ToString();
        string FR = SystemLanguage.French.ToString();
       
        if (lang == RU)                      
            flagN = rus;
        
        if (lang == EN)         
            flagN = eng;
        
        if (lang == CH)         
            flagN = che;
        
        if (lang == GE)         
            flagN = germ;
        
        if (lang == IS)         
            flagN = ispan;
        
        if (lang == UK)         
            flagN = ukr;
        
        if (lang == PO)         
            flagN = port;
        
        if (lang == SL)         
            flagN = slovak;
        
        if (lang == FR)         
            flagN = french;                        
        
        return flagN;
    }

    void SetFlag()
    {
        // Languages without an icon fall back to the English flag.
        switch (loc.default_language)
        {
            case SystemLanguage.Russian:flag.sprite = rus; break;
            case SystemLanguage.English: flag.sprite = eng; break;
            case SystemLanguage.Czech: flag.sprite = che; break;
            case SystemLanguage.German: flag.sprite = germ; break;
            case SystemLanguage.Spanish: flag.sprite = ispan; break;
            case SystemLanguage.Ukrainian: flag.sprite = ukr; break;
            case SystemLanguage.Portuguese: flag.sprite = port; break;
            case SystemLanguage.Slovak: flag.sprite = slovak; break;
            case SystemLanguage.French: flag.sprite = french; break;
            default: flag.sprite = eng; break;
        }        
    }
}
