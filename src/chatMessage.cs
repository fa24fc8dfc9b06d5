/*
 * Draws one chat bubble. CalcWidth wraps the text, stores the bubble's height in width for
 * chatIn's stacking, and marks the local user's name. LoadPhoto asks PhotoCache for the sender's
 * picture, and OnLoadSprite applies it when the matching login arrives.
 */
using UnityEngine;

public class chatMessage : MonoBehaviour {
    public TextMesh userName;
    public TextMesh message;
    public TextMesh time;
    public SpriteRenderer userIco;
    public TextMesh level;
    public TextMesh likes;
    public float lineWidth;
    public GameObject split;
    public float width;
    public string login;
    public Color32 meColor;
    public SpriteRenderer flag;

    public int wrapInt = 50;
    public float NormalWidth = 1;
    // Use this for initialization
    void Start()
    {
        // chatIn calls CalcWidth right after instantiation, before Start. The zero check stops a
        // second run, which would wrap the text again and put a second color tag around the user's
        // name.
        if (width == 0)
            CalcWidth();
    }

    public void CalcWidth()
    {
        message.text = wrap(message.text, wrapInt);

        // The height is the line count times lineWidth plus a NormalWidth margin; the separator
        // goes 0.1 below that, and another margin follows. Example: 3 lines, lineWidth 0.3 and
        // NormalWidth 1 give 1.9, put split at -2.0 and make width 2.9.
        width = message.text.Split('\n').Length * lineWidth + NormalWidth;
        split.transform.localPosition = new Vector3(split.transform.localPosition.x, -width - 0.1f);

        width += NormalWidth;

        if (mt.user1.name != null)
        {
            // The highlight is added after the width is computed, so its rich-text tags don't
            // affect wrapping.
            message.text = message.text.Replace(mt.user1.name, "<color=blue>" + mt.user1.name + "</color>");
            if (this.login == mt.user1.id)
            {
                userName.color = meColor;
            }
        }
    }

    public void LoadPhoto()
    {
        // Removing before adding means repeated calls leave only one subscription.
        PhotoCache.OnLoadSprite -= OnLoadSprite;
        PhotoCache.OnLoadSprite += OnLoadSprite;
        PhotoCache.GetPhoto(this.login);
    }

    void OnLoadSprite(PhotoCache.Photo photoUser)
    {
        // Every bubble receives every photo; only the one with the matching login applies it and
        // unsubscribes.
        if (photoUser.UserLogin == this.login)
        {
            PhotoCache.OnLoadSprite -= OnLoadSprite;
            if (photoUser.UserSp != null)
            {                
                userIco.sprite = photoUser.UserSp;
            }
        }
    }

    void OnDestroy()
    {
        PhotoCache.OnLoadSprite -= OnLoadSprite;
    }

    public string wrap(string text, int len)
    {
        string res = string.Empty;        

        // Literal backslash-n sequences become real line breaks; each input line is wrapped on its
        // own and ends with a break.
        text = text.Replace("\\n", "\n").Trim();
        string[] strings = text.Split('\n');
        foreach (string s in strings)
        {
            string[] words = s.Split(' ');
            int i = 0;
            foreach (string w in words)
            {
                if (w.Length <= len)
                {
                    // i counts the characters on the current line plus one for each space. A word
                    // that would push it past len starts a new line, where i counts that word and its space.
                    i += w.Length;
                    if (i > len)
                    {
                        res += "\n" + w + " ";
                        i = w.Length + 1;
                    }
                    else
                    {
                        res += w + " ";
                        i++;
                    }
                }
                else
                    for (int j = 0; j < w.Length; j++)
                    {
                        // Words longer than len are split by character. With len 5 and "abcdefgh"
                        // on a fresh line, i reaches 6 after "f", so "g" starts a new line, giving
                        // "abcdef" and "gh".
                        if (i > len)
                        {
                            res += "\n" + w[j];
                            i = 1;
                        }
                        else
                        {
                            res += w[j];
                        }
                        i++;
                    }
            }
            res += "\n";
        }
        return res.Trim();
    }

	// Update is called once per frame
	void Update () {
	
	}
}
