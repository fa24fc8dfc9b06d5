/*
 * Handles one championship entry. Each frame it works out isOpenChamp from mt.online and
 * isCloseChamp and shows locked when closed. A tap while open stores its id and game type in mt,
 * and 0.2 s later it pushes the current scene name onto mt.sreturn and loads scene.
 */
using UnityEngine;

[System.Serializable]
public class openChamp : MonoBehaviour {
    public int id;
    public string scene;
    public bool isOpenChamp;
    public bool isCloseChamp;
    public GameObject locked;
    public mt.eTypeGameFromStats typeGame;
	// Use this for initialization
	void Start () {
	    locked.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var hitt = Physics2D.Raycast(mousePosition, Vector3.forward);
            if (hitt.collider != null)
            {
                if (hitt.collider.gameObject == this.gameObject)
                {                    
                    if (isOpenChamp)
                    {
                        mt.champIDOpen = id;
                        mt.typeGameFromStats = typeGame;
                        this.gameObject.GetComponent<Animator>().SetTrigger("push");
                        Invoke("open", 0.2f);
                    }
                }
            }
        }
        // The lock is updated before isOpenChamp is recomputed, so it shows the previous frame's
        // state. isCloseChamp overrides being online, and being offline always closes the entry.
        locked.SetActive(!isOpenChamp);
        if (!mt.online)
            isOpenChamp = false;
        if (mt.online && !isCloseChamp)
            isOpenChamp = true;
        if (isCloseChamp)
            isOpenChamp = false;
	}

    void open()
    {
        if (mt.sreturn == null)
            mt.sreturn = new System.Collections.Generic.List<string>();
        mt.sreturn.Add(Application.loadedLevelName);
        mt.typeGameFromStats = typeGame;
        Application.LoadLevel(scene);
    }
}
