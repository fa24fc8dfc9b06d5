using System;
using UnityEngine;

/// <summary>
/// Makes a Sprite from a base64-encoded image string.
/// </summary>
public class base64 : MonoBehaviour
{
    public Texture2D myTexture;
    public Sprite sp;

    // Use this for initialization
    void Start()
    {
        string str = @"iVBORw0KGgoAAAANSUhEUgAAABAAAAAQAQMAAAAlPW0iAAAABlBMVEUAAAD///+l2Z/dAAAAM0lEQVR4nGP4/5/h/1+G/58ZDrAz3D/McH8yw83NDDeNGe4Ug9C9zwz3gVLMDA/ A6P9 / AFGGFyjOXZtQAAAAAElFTkSuQmCC";
        sp = FromBase64(str);
    }
    public Sprite FromBase64(string st)
    {

        // Create Buffer from String Data
        byte[] data = Convert.FromBase64String(st);

        // The 1x1 size is only a starting point; LoadImage resizes the texture to the decoded
        // image.
        var img = new Texture2D(1, 1);
        img.LoadImage(data);

        // A zero pivot places the sprite from its bottom-left corner.
        return Sprite.Create(img, new Rect(0f, 0f, img.width, img.height), Vector2.zero);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
