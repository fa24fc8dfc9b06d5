/*
 * Makes a GameObject act as a clickable button. Each frame it checks for a left mouse press,
 * raycasts through the 2D scene at the cursor and, for a hit on this object, calls OnPress and
 * fires the Animator's "push" trigger if one is attached. SetActiveBtn and SetDisableBtn toggle
 * both the isActive flag and the GameObject.
 */
using UnityEngine;
using System;

public class BtnSystem : MonoBehaviour {
    public bool isClickLock;
    public bool isActive;
    /// <summary>
    /// Starts with an empty delegate so OnPress() can be invoked without a null check.
    /// </summary>
    public Action OnPress = delegate { };
    public TextMesh titleBtn;
    float lockTimeToClick;

    void Start() {
        // Ignores clicks for 0.1 seconds after Start, so the press that opened this button does
        // not also press it.
        lockTimeToClick = Time.time + 0.1f;
    }
    void Update() {
        // This parses as (!isClickLock) == mt.cliclLock. With isClickLock false the press counts
        // only while mt.cliclLock is true, and with isClickLock true only while it is false.
        if (Input.GetMouseButtonDown(0) && !isClickLock == mt.cliclLock && isActive && Time.time > lockTimeToClick) {
            RaycastHit2D[] hit=Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
            // RaycastAll returns every collider under the cursor, so a button beneath another
            // collider is still hit. Each hit on this object fires OnPress, once per matching
            // collider.
            foreach (RaycastHit2D h in hit) { 
            if (h.collider != null && h.collider.gameObject == gameObject) {
                OnPress();
                    if (GetComponent<Animator>()) {
                        GetComponent<Animator>().SetTrigger("push");
                    }
                } 
            }
        }
    }

    public void SetActiveBtn() {
        if (!isActive) {
            isActive = true;
        }
        // Also reactivates the GameObject, because isActive alone cannot make Update run on an
        // inactive object.
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
    }

    public void SetDisableBtn() {
        if (isActive) {
            isActive = false;
        }
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }
    public void SetTitle(string text) {
        titleBtn.text = text;
    }
}
