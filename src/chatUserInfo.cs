/*
 * Shows a player's profile card. SetUserInfo resets the stats to zero, shows a busy overlay and
 * decides which buttons fit the viewed login, then asks the server for the stats and the photo
 * cache for the picture. OnGetUserStat fills in the stats and re-enables the buttons, and
 * OnLoadSprite swaps in the photo once it arrives for this login. Update handles taps on add
 * friend, battle and close. The static show flag is set when a card opens and cleared on close or
 * destroy, and login must be set before SetUserInfo is called.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using System.Linq;
using UnityEngine.UI;

public class chatUserInfo : MonoBehaviour {

	public SpriteRenderer photo;
	public TextMesh NameUser;
	public TextMesh wins;
	public TextMesh fwins;
	public TextMesh countGames;
	public TextMesh goals;
	public TextMesh level;
	public TextMesh like;
	public GameObject but_addFriend;
	public TextMesh but_addFriend_text;
	public GameObject battleButton;
	
	public string login;
	public string id_friend;
	public int userID;
	/// <summary>
	/// Stays false from SetUserInfo until the stats reply arrives, so add-friend and battle taps
	/// are ignored while the request is pending.
	/// </summary>
	public bool activButton;
	
	public Animator refresh;
	public GameObject busyBack;
	public GameObject close;
	
	public Sprite defPhoto;
	public GameObject offlineText;
	public GameObject inGameText;
	
	public static bool show;
	
	public bool isGameScore;
	public bool isInfo;
	
	void Start () {
	
	}
	
	public void SetUserInfo(){
		show = true;
		level.text = ("0");
		wins.text = ("0");
		fwins.text = ("0");
		goals.text = ("0");
		countGames.text = ("0");
		like.text = ("0");
		offlineText.SetActive(false);
		
		activButton = false;
		busyBack.SetActive(true);
		refresh.SetTrigger("on");
		
		id_friend = login;
		
		battleButton.SetActive(true);
		but_addFriend.SetActive(true);
		
		but_addFriend_text.text = loc.get("addfriend");
		
		
		if (id_friend == "bot"){
			but_addFriend.SetActive(false);
		}
		
		// Friends are stored in PlayerPrefs as a comma-separated list of logins, and a login
		// already in the list gets no add button.
		var friendsList = PlayerPrefs.GetString("friendsList").Split(',').OfType<string>().ToList();
		foreach (var value in friendsList){
			if (id_friend == value){
				but_addFriend.SetActive(false);
			}
		}
		
		// On one's own card both the add and battle buttons are hidden.
		if (id_friend == mt.user1.id){
			but_addFriend.SetActive(false);
			battleButton.SetActive(false);
		}
		
		
		
		
		// Removing the handler before adding it keeps a single subscription when the card is
		// opened again.
		if (mt.fox != null){
			mt.fox.OnGetUserStat -= OnGetUserStat;
			mt.fox.OnGetUserStat += OnGetUserStat;	
		}
		
		
		fox.GetUserStat(login);
		
		photo.sprite = defPhoto;
		LoadPhoto();
		
	}
	
	void OnDestroy(){
		if (mt.fox != null){
			mt.fox.OnGetUserStat -= OnGetUserStat;			
		}
		PhotoCache.OnLoadSprite 	   -= OnLoadSprite;
		show = false;
	}
	
	void OnGetUserStat(SFSObject res){
		activButton = true;
		busyBack.SetActive(false);
		inGameText.SetActive(false);
		refresh.SetTrigger("off");
		offlineText.SetActive(false);
		
		level.text = res.GetInt("level").ToString();
		wins.text = res.GetInt("wins").ToString();
		fwins.text = res.GetInt("fwins").ToString();
		goals.text = res.GetInt("goals").ToString();
		countGames.text = res.GetInt("countgames").ToString();
		// The pattern groups digits with spaces, so 1234567 becomes "1 234 567", and Trim removes
		// the pattern's leftover spaces for short numbers.
		like.text = (res.GetInt("like").ToString("# ### ##0").Trim());
		
		
		userID = res.GetInt("id");
		
		// An id of -1 marks the player offline and -2 marks them in a game; either way the battle
		// button is hidden.
		if (userID == -1){
			battleButton.SetActive(false);
			offlineText.SetActive(true);
		}
		if (userID == -2){
			battleButton.SetActive(false);
			inGameText.SetActive(true);
		}
	}
	
	public void LoadPhoto(){
		PhotoCache.OnLoadSprite 	   -= OnLoadSprite;
		PhotoCache.OnLoadSprite 	   += OnLoadSprite;
		
		PhotoCache.GetPhoto(login);
	}
	
	void OnLoadSprite(PhotoCache.Photo photoUser){
		// PhotoCache raises this event for every loaded photo, so only this login's photo is used
		// and the handler then detaches. A null sprite keeps the default picture.
		if (photoUser.UserLogin == login){
			PhotoCache.OnLoadSprite 	   -= OnLoadSprite;
			if (photoUser.UserSp != null){
				photo.sprite = photoUser.UserSp;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Info mode hides both buttons every frame, overriding what SetUserInfo chose.
		if (isInfo){
			but_addFriend.SetActive(false);
			battleButton.SetActive(false);
		}
		
		if (Input.GetMouseButtonDown(0) && !mt.cliclLock){
			// RaycastAll returns every 2D collider under the pointer, so each matching button in
			// the hits reacts to one tap.
			var hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			foreach (var hit in hits){
				if (hit.collider != null){
					if (hit.collider.gameObject == but_addFriend && activButton){
						var friendsList = PlayerPrefs.GetString("friendsList").Split(',').OfType<string>().ToList();
						var notInList = true;
						foreach (var value in friendsList){
							if (value == id_friend){
								notInList = false;
							}
						}
						if (notInList){
							but_addFriend.GetComponent<Animator>().SetTrigger("push");
							but_addFriend_text.text = loc.get("addedf");
							friendsList.Add(id_friend);
							// The photo is stored as PNG bytes converted to a string by fox, or as
							// "noData" when there is no sprite.
							string usPhoto = "noData";
							if (photo.sprite != null){
								usPhoto = fox.ConvertByteDataToString(photo.sprite.texture.EncodeToPNG());
							}
							
							PlayerPrefs.SetString("friendphoto-" + id_friend, usPhoto);
							PlayerPrefs.SetString("friendname-" + id_friend, NameUser.text);
						}
						
						// The list is rewritten even when nothing was added. Empty entries are
						// dropped and the rest joined, so ["", "a", "b"] becomes "a b " and then
						// "a,b".
						var textF = string.Empty;
						foreach (var value in friendsList){
							if (value != string.Empty){
								textF += value + ' ';
							}
						}
						textF = textF.Trim().Replace(" ", ",");
						PlayerPrefs.SetString("friendsList", textF);
					}
					if (hit.collider.gameObject == battleButton && activButton){
						battleButton.GetComponent<Animator>().SetTrigger("push");
						// isGameScore chooses the championship mode instead of a friendly match.
						if (!isGameScore){
							fox.SendInvite(userID, gameModes.emodes.friend);
						} else {
							fox.SendInvite(userID, gameModes.emodes.worlchamp);
						}
					}
					if (hit.collider.gameObject == close){
						// Closing re-enables the chat buttons and plays the out animation, and
						// show is cleared here rather than waiting for OnDestroy.
						chatIn.activeButton = true;
						GetComponent<Animator>().SetTrigger("out");
						show = false;
					}
				}
			}
		}
	}
}
