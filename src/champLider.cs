/*
 * Drives one leaderboard row: it grows in when created, slides to the slot its list assigns,
 * shifts by the list's scroll offset and shrinks out when marked removed. It also loads the user's
 * photo and opens a user info panel on a quick tap of the photo. The owning champLobby writes
 * login, texts, oldPos, newPos, newTime, offsetY, removed and top10, and Update turns them into
 * scale and position each frame. Rows with noadded set skip the animation and the automatic photo
 * request but still handle taps.
 */
using UnityEngine;

public class champLider : MonoBehaviour
{
    public TextMesh num;
    public SpriteRenderer photo;
    public TextMesh NamePlayer;
    public TextMesh level;
    public TextMesh score;
    public string login;

    public int numPos;

    public Color32 myPos;

    public Color32 myTextPos;

    /// <summary>
    /// Row height in local units; Start copies it to maxwidth and then animates width from 0 back
    /// up to it.
    /// </summary>
    public float width;

    public float maxwidth;

    public bool added;

    public bool removed;

    public champLobby chmpl;

    public float TimeTrans = 0.2f;

    /// <summary>
    /// The Time.time at which the slide from oldPos to newPos ends.
    /// </summary>
    public float newTime;

    public Vector2 oldPos;

    public Vector2 newPos;

    public GameObject farsh;

    public float minY;
    public float maxY;

    /// <summary>
    /// Scroll offset added to the animated y each frame.
    /// </summary>
    public float offsetY;

    private Vector2 lerp;

    public Renderer[] rendObjs;

    public string mainLayer;
    public string UpLayer;
    public string DownLayer;

    public pseuodo3D shadow;

    public bool top10;

    public bool noadded;

    public chatUserInfo userInfo;

    private float timeClick;

    public GameObject photoZone;

    // Use this for initialization
    void Start()
    {
        added = true;
        // Rows with noadded set start without the grow animation.
        if (noadded == true)
        {
            added = false;
        }
        maxwidth = width;
        width = 0;

        lerp = transform.localPosition;

        if (noadded == false)
        {
            PhotoCache.OnLoadSprite += OnLoadSprite;
            PhotoCache.GetPhoto(this.login);
        }
    }

    public void LoadPhoto()
    {
        PhotoCache.OnLoadSprite += OnLoadSprite;
        PhotoCache.GetPhoto(this.login);
    }

    void OnLoadSprite(PhotoCache.Photo photoUser)
    {
        // PhotoCache raises the event for every loaded photo, so only the one for this login is
        // taken; the handler then detaches, and a null sprite leaves the current one in place.
        if (photoUser.UserLogin == this.login)
        {
            PhotoCache.OnLoadSprite -= OnLoadSprite;
            if (photoUser.UserSp != null)
                photo.sprite = photoUser.UserSp;
        }
    }

    void OnDestroy()
    {
        // Detaches in case the photo never arrived.
        PhotoCache.OnLoadSprite -= OnLoadSprite;
    }

    // Update is called once per frame
    void Update()
    {
        if (noadded == false)
        {
            // farsh is shown only while maxY < y < minY.
            if (transform.localPosition.y < minY && transform.localPosition.y > maxY)
                farsh.SetActive(true);
            else
                farsh.SetActive(false);

            if (added == true)
            {
                // Grows 3 units per second; with a maxwidth of 0.6 the row reaches full height in
                // 0.2 s as the y scale goes from 0 to 1.
                width += 3 * Time.deltaTime;
                if (width >= maxwidth)
                {
                    width = maxwidth;
                    added = false;
                }
                transform.localScale = new Vector2(transform.localScale.x, width / maxwidth);
            }

            if (removed == true)
            {
                width -= 3 * Time.deltaTime;
                transform.localScale = new Vector2(transform.localScale.x, width / maxwidth);
                if (width <= 0)
                {
                    // Before destroying itself, the row asks the lobby to drop it from the list
                    // named by its top10 flag, which also lays out the remaining rows again.
                    if (chmpl != null)
                    {
                        if (top10 == false)
                            chmpl.RemoveUser(this);
                        else
                            chmpl.RemoveUserTop(this);
                    }
                    Destroy(this.gameObject);
                }
            }
            // t is 0 when newTime is set to Time.time + TimeTrans and reaches 1 once newTime
            // passes; 0.1 s into a 0.2 s slide, t is 0.5. Vector2.Lerp clamps t, so afterwards the
            // row rests at newPos.
            float t = 1.0f - ((newTime - Time.time) / TimeTrans);
            lerp = Vector2.Lerp(oldPos, newPos, t);
            transform.localPosition = new Vector2(lerp.x, lerp.y + offsetY);

        }

        if (Input.GetMouseButtonDown(0) && !mt.cliclLock)
        {
            // A press opens a 0.15 s window; a release inside it over photoZone counts as a tap,
            // so longer presses used for dragging the list don't open the panel.
            timeClick = Time.time + 0.15f;
        }

        if (Input.GetMouseButtonUp(0) && !mt.cliclLock)
        {

            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // RaycastAll finds photoZone even when other colliders lie in front of it.
            RaycastHit2D[] hit = Physics2D.RaycastAll(mousePosition, Vector3.forward);
            for (int i = 0; i < hit.Length; i++)
            {
                if (hit[i].collider != null && hit[i].collider.gameObject == photoZone && timeClick > Time.time)
                {
                    userInfo.NameUser.text = NamePlayer.text;
                    userInfo.login = this.login;
                    userInfo.GetComponent<Animator>().SetTrigger("chat");
                    userInfo.SetUserInfo();
                }
            }


        }

    }
}
