/*
 * In play mode and in the editor, each time the loaded scene name changes, turns off root motion
 * on every active Animator it finds and logs how many. It also keeps its own GameObject across
 * scene loads, so it keeps watching for scene changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class applyRootMotion : MonoBehaviour {
    public string scene;
    // Use this for initialization
    void Start () {
	
	}
    void Fix()
    {
        
       var all =  GameObject.FindObjectsOfType<Animator>();
        var count = 0;
        foreach (var item in all)
        {
            count++;
            item.applyRootMotion = false;
        }
        print("fixed: ("+count+") " + scene);
        DontDestroyOnLoad(gameObject);
    }
	// Update is called once per frame
	void Update ()
    {
        if (scene != Application.loadedLevelName)
        {
            scene = Application.loadedLevelName;
            Fix();
        }
    }
}
