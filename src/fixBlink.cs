/*
 * After a 0.2 s delay, walks the children of the first RectTransform under input and moves the
 * pivot of the InputField Input Caret child to (0.5, 1.7).
 */
using UnityEngine;
using UnityEngine.UI;

public class fixBlink : MonoBehaviour {
    public InputField input;
    // Use this for initialization
    void Start() {
        Invoke("FixBlink", 0.2f);
    }
    void FixBlink() {
        foreach (RectTransform r in input.GetComponentInChildren<RectTransform>()) {
            if (r.name == "InputField Input Caret") {
                r.pivot = new Vector2(.5f, 1.7f);
            }
        }
    }
    
}
