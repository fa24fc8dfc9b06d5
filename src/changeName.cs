/*
 * Lets the user rename themselves. A tap on the edit object opens a prompt window filled with the
 * current name, and the entered text comes back through OnValue. OnValue strips it, and if
 * anything is left it stores the name in mt.user1, shows it in statName and passes it to
 * fox.ChangeName.
 */
using UnityEngine;

public class changeName : MonoBehaviour {

    public GameObject edit;
    public GameObject winInstance;
    public TextMesh statName;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.GetMouseButtonDown(0) && !mt.cliclLock)
	    {
	        var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var hitt = Physics2D.Raycast(point, Vector3.forward);
            if(hitt.collider != null)
            {
                if(hitt.collider.gameObject == edit){                    
                    var window =  Instantiate(winInstance, Vector3.zero, Quaternion.identity) as GameObject;
                    var win_script = window.GetComponent<win>();
                    win_script.SetWinInput(loc.get("edit"), mt.user1.name ,mt.user1.name);
                    win_script.OnValue += OnValue;
                }
            }
	    }
	}

    void OnValue(string obj)
    {
        // Removes every occurrence of each listed character, so "a-b(c)" becomes "abc".
        obj = obj.Replace(";", string.Empty);
        obj = obj.Replace(":", string.Empty);
        obj = obj.Replace("<", string.Empty);
        obj = obj.Replace(">", string.Empty);
        obj = obj.Replace("(", string.Empty);
        obj = obj.Replace(")", string.Empty);
        obj = obj.Replace("-", string.Empty);
        obj = obj.Replace("+", string.Empty);
        obj = obj.Replace("*", string.Empty);
        obj = obj.Replace(",", string.Empty);
        obj = obj.Replace("/", string.Empty);
        obj = obj.Replace("\\", string.Empty);
        obj = obj.Replace("|", string.Empty);

        // PadLeft(30) only adds leading spaces and never cuts the string, and Trim removes them
        // again along with any surrounding whitespace. The net result is a trimmed name of any
        // length: "  Bob " gives "Bob", and all-space input becomes empty and is dropped.
        obj = obj.PadLeft(30).Trim();
        if (obj != string.Empty)
        {
            if (obj.Length > 0)
            {
                mt.user1.name = obj;
                statName.text = obj;
                fox.ChangeName(obj);
            }
        }
    }
}
