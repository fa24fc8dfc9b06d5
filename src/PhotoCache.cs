using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Players' photos by login. A photo not held yet is asked of the server; fox hands the reply to
/// AddPhoto.
/// </summary>
public static class PhotoCache
{
    public class Photo
    {
        public string UserLogin;
        public Sprite UserSp;
    }

    public static event Action<Photo> OnLoadSprite;

    static Dictionary<string, Sprite> photos = new Dictionary<string, Sprite>();

    public static void GetPhoto(string login)
    {
        if (photos.ContainsKey(login))
            Raise(login);
        else
            fox.GetUserPhoto(login);
    }

    public static void AddPhoto(string login, Sprite sp)
    {
        photos[login] = sp;
        Raise(login);
    }

    static void Raise(string login)
    {
        if (OnLoadSprite != null)
            OnLoadSprite(new Photo() { UserLogin = login, UserSp = photos[login] });
    }
}
