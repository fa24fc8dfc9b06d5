/*
 * Shows a one-time button that offers five extra steps for watching a Unity Ads video. The button
 * is activated once an ad is ready and hidden while ads are not initialized. After a finished
 * view, isShowed keeps it from being activated again.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class addSteps : MonoBehaviour {

    public GameObject button;
    public bool isShowed;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Advertisement.isInitialized)
        {
            // Without the isShowed check, the button would reappear on the next frame after the
            // reward hid it.
            if (Advertisement.IsReady() && !button.activeSelf && !isShowed)
            {
                button.SetActive(true);
            }
            if (Input.GetMouseButtonDown(0) && !mt.cliclLock)
            {
                // Colliders on an inactive GameObject are disabled, so this hit test only matches
                // while the button is shown.
                RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider != null && hits[i].collider.gameObject == button)
                    {
                        if (Advertisement.IsReady())
                        {
                            button.GetComponent<Animator>().SetTrigger("push");

                            ShowOptions options = new ShowOptions();
                            options.resultCallback += OnAdResult;
                            Advertisement.Show(null, options);
                        }
                        else
                        {
                            button.GetComponent<Animator>().SetTrigger("error");
                        }
                    }
                }

            }
        }
        else if(button.activeSelf)
        {
            button.SetActive(false);
        }
    }

    /// <summary>
    /// Only a Finished view adds 5 steps; it also hides the button for good and delays the next
    /// forced interstitial by 60 seconds.
    /// </summary>
    void OnAdResult(ShowResult showResult)
    {
        if (showResult == ShowResult.Finished)
        {
            spawFromMiniGame.instance.AddSteps(5);
            isShowed = true;
            button.SetActive(false);

            ads.ResetTime();
        }
    }
}
