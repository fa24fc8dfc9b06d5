using UnityEngine;
using System.Collections;

/// <summary>
/// One VK friend in vkfriend's list: name, photo and whether the friend is online in the game.
/// </summary>
public class friend_card : MonoBehaviour {

	public string id;
	public string fid;
	public string urlToPhoto;
	public TextMesh NamePlayer;
	public bool invite;
	public SpriteRenderer photo;
	public GameObject online;

	void Start ()
	{
		if (!string.IsNullOrEmpty (urlToPhoto))
			StartCoroutine (LoadPhoto ());
	}

	IEnumerator LoadPhoto ()
	{
		WWW www = new WWW (urlToPhoto);
		yield return www;
		if (string.IsNullOrEmpty (www.error))
			photo.sprite = mt.CreateSpriteFromTexture (www.texture);
	}

	public void setOnline ()
	{
		online.SetActive (true);
	}

	public void SetOffline ()
	{
		online.SetActive (false);
	}
}
