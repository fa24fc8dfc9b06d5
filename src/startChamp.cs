/*
 * Runs the entry screen for a paid championship. Start sets the price from the 1-day or 7-day type
 * and asks the server for the player's standing in mt.champIDOpen. The reply either skips to
 * nextMenu for an existing member or shows the join panel. A tap with enough money asks the server
 * to start, and OnStartChamp then charges and moves on; too little money sends the player to the
 * store scene.
 */
using UnityEngine;

public class startChamp : MonoBehaviour {
    public GameObject panel;
    public GameObject nextMenu;
    public GameObject button;
    public TextMesh jackpot;
    public Animator reff;
    public TextMesh errorText;
    public bool addCount;
    public Color32 errorColor;
    public TextMesh btnMesh;
    public int day1Cost;
    public int day7Cost;
    public int cost;
    public GameObject lockSpr;
    public TextMesh nameChamp;
	// Use this for initialization
	void Start () {	    
	    if (mt.typeGameFromStats == mt.eTypeGameFromStats.countchamp1day)
	    {
	        // The custom format groups digits with spaces, so 1234567 shows as "1 234 567".
	        btnMesh.text = day1Cost.ToString("# ### ##0");
	        cost = day1Cost;
            nameChamp.text = "Championship: 1 Day";
	    }
        if (mt.typeGameFromStats == mt.eTypeGameFromStats.countchamp7day)
        {
            btnMesh.text = day7Cost.ToString("# ### ##0");            
            cost = day7Cost;
            nameChamp.text = "Championship: 7 Days";
        }
        // For other types, cost keeps its inspector value. Too little money only changes the
        // button's look here; Update does the check that blocks joining.
        if (mt.money < cost)
        {
            button.GetComponent<SpriteRenderer>().color = errorColor;
            lockSpr.SetActive(true);
        }
        // The panel stays hidden until the score reply decides whether to show it; reff gets "off"
        // at that point.
        panel.SetActive(false);
        if (mt.fox != null)
        {
            mt.fox.OnGetScore += OnGetScore;
            mt.fox.OnStartChamp += OnStartChamp;
            fox.GetScoreChamp(mt.champIDOpen);
        }
        reff.SetTrigger("on");
	}

    void OnDestroy()
    {
        if (mt.fox != null)
        {
            mt.fox.OnStartChamp -= OnStartChamp;
            mt.fox.OnGetScore -= OnGetScore;
        }
    }

    void OnStartChamp(Sfs2X.Entities.Data.SFSObject prm)
    {
        mt.fox.OnStartChamp -= OnStartChamp;
        // addCount makes sure this instance charges at most once.
        if (!addCount)
        {
            addCount = true;
            if (mt.typeGameFromStats == mt.eTypeGameFromStats.countchamp1day)
            {                                
                mt.RemoveMoney(cost);
                mt.AddCountChamp1Day();
            }
            if (mt.typeGameFromStats == mt.eTypeGameFromStats.countchamp7day)
            {                                
                mt.RemoveMoney(cost);                
                mt.AddCountChamp7Day();
            }
        }
        Next();
    }

    void OnGetScore(Sfs2X.Entities.Data.SFSObject res)
    {
        mt.fox.OnGetScore -= OnGetScore;
        // An existing member of this championship skips the join screen.
        if (res.GetBool("isMember") && res.GetInt("id") == mt.champIDOpen)
            Next();
        else
        {
            panel.SetActive(true);
            jackpot.text = res.GetInt("jackpot").ToString("# ### ###").Trim();
            reff.SetTrigger("off");
            // A nonzero id other than the opened one means the player belongs to another
            // championship, so the join button is hidden and a fixed message is shown.
            if (res.GetInt("id") != mt.champIDOpen && res.GetInt("id") != 0)
            {   
                button.SetActive(false);
                errorText.gameObject.SetActive(true);
                errorText.text = "Чтобы начать новый чамп\n надо окончить прошлый";
            }
        }
    }

    void Next()
    {
        nextMenu.SetActive(true);
        this.gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update () {
	    if (Input.GetMouseButtonDown(0))
	    {
	        Vector3 mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(mp, Vector3.forward);
            if (hit.collider != null)
            {
                if (hit.collider.gameObject == this.button)
                {
                    // No money is deducted here; that waits for the server's OnStartChamp reply.
                    if (mt.money >= cost)
                    {
                        fox.StartChamp(mt.champIDOpen);
                        this.button.GetComponent<Animator>().SetTrigger("push");
                    }
                    else
                    {
                        this.button.GetComponent<Animator>().SetTrigger("error");
                        // The store scene opens 0.2 s later, with the current scene pushed onto
                        // mt.sreturn.
                        Invoke("innapOpen", 0.2f);
                    }                    
                }
            }
	    }
	}

    void innapOpen()
    {
        if (mt.sreturn == null)
            mt.sreturn = new System.Collections.Generic.List<string>();
        mt.sreturn.Add(Application.loadedLevelName);
        Application.LoadLevel("store_inapp_money");
    }
}
