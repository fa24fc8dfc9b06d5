/*
 * Shows an end-of-game bonus panel: Start reads six flags, puts reward sprites into up to three
 * SpriteRenderers and sets an animator trigger named by how many slots it filled. When no flag is
 * set it moves on at once. Next activates NextMenu and deactivates this object, and a tap on the
 * button does the same.
 */
using UnityEngine;

public class champBonus : MonoBehaviour {
    public GameObject NextMenu;
    public Animator anim;
    public GameObject button;
    public SpriteRenderer bn1;
    public SpriteRenderer bn2;
    public SpriteRenderer bn3;
    public Sprite win1;
    public Sprite win2;
    public Sprite win3;
    public Sprite top10;
    public Sprite top100;
    public Sprite score500;
    public bool isWin1;
    public bool isWin2;
    public bool isWin3;
    public bool isTop10;
    public bool isTop100;
    public bool isScore500;
    public TextMesh info;
	// Use this for initialization
	void Start () {
        anim.gameObject.SetActive(true);
        // These are separate ifs, not else-ifs. With several flags true, every matching block runs
        // in order, later blocks overwrite the slots they share, and each block sets its own
        // trigger.
        if(isWin1)
        {
            bn1.sprite = top100;
            bn2.sprite = top10;
            bn3.sprite = win1;
            anim.SetTrigger("3");
        }

        if (isWin2)
        {
            bn1.sprite = top100;
            bn2.sprite = top10;
            bn3.sprite = win2;
            anim.SetTrigger("3");
        }

        if (isWin3)
        {
            bn1.sprite = top100;
            bn2.sprite = top10;
            bn3.sprite = win3;
            anim.SetTrigger("3");
        }

        if (isTop10)
        {
            bn1.sprite = score500;
            bn2.sprite = top100;
            bn3.sprite = top10;
            anim.SetTrigger("3");
        }

        // With only isTop100 or isScore500 set, the slots not assigned keep the sprites they
        // already had in the scene.
        if (isTop100)
        {
            bn1.sprite = score500;
            bn2.sprite = top100;            
            anim.SetTrigger("2");
        }

        if (isScore500)
        {
            bn1.sprite = score500;            
            anim.SetTrigger("1");
        }

        if (!isWin1 && !isWin2 && !isWin3 && !isTop10 && !isTop100 && !isScore500)
            Next();
	}

    void Next()
    {
        NextMenu.SetActive(true);
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Raycasting from the pointer's world position finds the 2D collider under it, and
            // only the button collider counts.
            RaycastHit2D hit = Physics2D.Raycast(mp, Vector3.forward);
            if (hit.collider != null)
            {
                if (hit.collider.gameObject == this.button)
                {
                    this.button.GetComponent<Animator>().SetTrigger("push");
                    Next();
                }
            }
        }
    }
}
