/*
 * Shows a cross-promotion screen of other games, built from an XML config fetched over WWW for the
 * current platform. Start chooses layout, scale and genre, sets os and starts the config download;
 * CONFWWW fills advgame, and IsConfig turns true once that array exists. Update then rebuilds the
 * screen whenever swit is false: it picks one big banner and up to three "new" and four "top"
 * games, instantiates tiles named id plus "_adv" or "_ban", and LoadADV or LoadBanADV fetch their
 * images asynchronously. Clicks on tabs clear swit so the next frame rebuilds, and clicks on tiles
 * open the store page for that entry.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using System;


public class valratia : MonoBehaviour {

	/// <summary>
	/// Start reads these flags in order and the last true one sets genre; if all are false it falls
	/// back to "all".
	/// </summary>
	public bool genre_all = true;
	public bool genre_casual = false;
	public bool genre_core = false;
	public bool genre_chd = false;
	public bool genre_plm = false;
	private string genre;
	/// <summary>
	/// Id of the host game: it is never chosen as banner or tile, and it prefixes every analytics
	/// event.
	/// </summary>
	public int this_game;

	RaycastHit2D hit;
	bool push;
	public string selected;
	private GameObject gall;
	private GameObject gnew;
	private GameObject gtop;

	public GameObject adv_sp;
	public GameObject adv_big_sp;
	public GameObject Port;
	public GameObject Lands;
	private RuntimePlatform os;
	public CGoogleAnalytics ga;

	
	/// <summary>
	/// One promoted game from a config game element: cat holds tokens such as "new" or "top"
	/// matched as substrings, priority "lo" or "no" lowers the pick chance, banner 1 allows the big
	/// banner, and force 1 pins it.
	/// </summary>
	public struct advgames
	{
		public int id;
		public string name;
		public string ganre;
		public string cat;
		public string priority;
		public string url;
		public bool show;
		public Sprite spr;
		public int banner;
		public int force;
		public string nameApp;
	}
	
	/// <summary>
	/// Stays null until a config with at least one game has been parsed; IsConfig treats that null
	/// check as the ready signal.
	/// </summary>
	public advgames [] advgame;
	bool first_load;

	/// <summary>
	/// False means the tiles must be rebuilt; Update sets it to true after one rebuild and a tab
	/// click clears it again.
	/// </summary>
	bool swit = false;
	int game_count;
	ScreenOrientation scro;
	public Sprite Your_ico;
	public Sprite exit_ico;
	bool _exit_;
	
	/// <summary>
	/// Keeps the object, its state and its running coroutines alive across scene loads.
	/// </summary>
	void Awake() {
		
		DontDestroyOnLoad(gameObject);
		
	}
	
	/// <summary>
	/// Swaps the play button to the exit icon and clears the game icon; it depends on objects named
	/// "obv_play" and "iconGame" being in the scene.
	/// </summary>
	public void setSpriteExit()
	{
		
		GameObject.Find ("obv_play").GetComponent<SpriteRenderer> ().sprite = exit_ico;

		GameObject.Find ("iconGame").GetComponent<SpriteRenderer>().sprite = null;
		_exit_ = true;
	}
	
	/// <summary>
	/// The switch reads os, so Start must assign it first; platforms other than Android and iOS
	/// keep the iOS folder.
	/// </summary>
	public void LoadConfig() 
	{
		string url ="http://valratia.example/promotion/ios/";
		switch (os)
		{
		case RuntimePlatform.Android: 
			url= "http://valratia.example/promotion/android/";
			break;
		case RuntimePlatform.IPhonePlayer: 
			url= "http://valratia.example/promotion/ios/";
			break;
		}
		url += "config.xml";
		StartCoroutine(CONFWWW(url));
		
	}
	
	/// <summary>
	/// Downloads the config, then parses it twice: once to count game elements for the array size,
	/// then with a reader to fill entries in document order.
	/// </summary>
	IEnumerator CONFWWW(string url) {
		WWW www = new WWW(url);
		yield return www;
		// On failure only the connection flag is cleared and advgame stays null, so no tiles are
		// ever built.
		if(www.error != null)
		{
			caltaza.isConnection = false;
		}
		if(www.error == null)
		{
			int count;
			XmlDocument xml = new XmlDocument();
			// With no resolver, external resources are not fetched while the text is parsed.
			xml.XmlResolver = null;
			xml.LoadXml(www.text);
			XmlNodeList gameData = xml.GetElementsByTagName("game");
			count = gameData.Count;
			
			XmlTextReader reader = new XmlTextReader(new StringReader(www.text));
			reader.XmlResolver = null;
			
			// A config with no game elements leaves advgame null, so IsConfig stays false.
			if(count >0)
			{
				advgame = new advgames[count];
				
				int ii_advgame =0;
				// This loop never yields, so the array is filled within one frame before Update
				// can see it through IsConfig.
				while (reader.Read())
				{
					if(reader.NodeType == XmlNodeType.Element && reader.Name == "game")
					{
						string id = reader.GetAttribute("id");
						string name = reader.GetAttribute("name");
						string ganre = reader.GetAttribute("ganre");
						string cat = reader.GetAttribute("category");
						string priority = reader.GetAttribute("priority");
						string gameUrl = reader.GetAttribute("url");
						// nameApp is read from the same name attribute as name.
						string nameApp = reader.GetAttribute("name");
						bool  show = true;
						int force = 0;
						// Any show attribute, whatever its value, hides the game; only its absence
						// keeps it visible.
						if(reader.GetAttribute("show")!= null)
						{
							show = false;
						}
						
						string ban = reader.GetAttribute("ban");
						if(reader.GetAttribute("force")!= null)
						{
							force = int.Parse(reader.GetAttribute("force"));
						}
						
						// id and ban are required: int.Parse throws on a missing or non-numeric
						// value, which ends the coroutine and leaves the remaining entries at
						// default values.
						advgame[ii_advgame].id = int.Parse (id);
						advgame[ii_advgame].name = name;
						advgame[ii_advgame].cat = cat;
						advgame[ii_advgame].priority = priority;
						advgame[ii_advgame].url = gameUrl;
						advgame[ii_advgame].show = show;
						advgame[ii_advgame].force = force;
						advgame[ii_advgame].ganre = ganre;
						advgame[ii_advgame].banner = int.Parse(ban);
						advgame[ii_advgame].nameApp = nameApp;
						
						ii_advgame ++;
					}
				}		
			}
		}
	}
	
	/// <summary>
	/// Counts non-overlapping matches by removed length, for example "new" in "new,top" gives (7 -
	/// 4) / 3 = 1; needle must not be empty.
	/// </summary>
	int countOccurences(string needle, string haystack) {
		
		return (haystack.Length - haystack.Replace(needle, string.Empty).Length) / needle.Length;
	}
	
	/// <summary>
	/// Builds the tile image path from id and platform; Android and other platforms use the Android
	/// folder.
	/// </summary>
	void LoadADV(int id_game, GameObject g, string nameApp) 
	{
		string url ="http://valratia.example/promotion/android/adv/";
		switch (os)
		{
		case RuntimePlatform.Android: 
			url= "http://valratia.example/promotion/android/adv/";
			break;
		case RuntimePlatform.IPhonePlayer: 
			url= "http://valratia.example/promotion/ios/adv/";
			break;
		}
		
		// Ids below 10 are padded to two digits, so 7 gives adv_07.png and 12 gives adv_12.png.
		if(id_game<10)
		{
			url += "adv_0" + id_game.ToString() + ".png";
		}		
		if(id_game>9)
		{
			url += "adv_" + id_game.ToString()+ ".png";
		}
		StartCoroutine(ADVWWW(url,g,id_game, nameApp));	
	}
	
	/// <summary>
	/// On success, puts the downloaded image on the tile, removes its "procloop" child and writes
	/// nameApp into its "text" child.
	/// </summary>
	IEnumerator ADVWWW(string url, GameObject g, int id_game, string nameApp) {
		
		WWW www = new WWW(url);
		yield return www;
		if(www.error != null)
		{
			caltaza.isConnection = false;
		}
		if(www.error == null)
		{
			// The sprite covers the whole texture with a centered pivot.
			Sprite s = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0.5f,0.5f));
			s.name = "adv_" + id_game.ToString() + ".png";
			if(g.gameObject != null)
			{	
				g.GetComponent<SpriteRenderer> ().sprite = s;				
				foreach (Transform child in g.transform) {
				    if(child.gameObject.name == "procloop")
					{
						Destroy (child.gameObject);	
					}
					
					if(child.gameObject.name == "text")
					{
						child.gameObject.GetComponent<TextMesh>().text = nameApp;
					}
				}
			}		
		}
	}
	
	/// <summary>
	/// Same path scheme as LoadADV, but under the banners folder with a bann_ prefix and a jpg
	/// extension.
	/// </summary>
	void LoadBanADV(int id_game, GameObject g, string nameApp) 
	{
		string url ="http://valratia.example/promotion/android/banners/";
		switch (os)
		{
		case RuntimePlatform.Android: 
			url= "http://valratia.example/promotion/android/banners/";
			break;
		case RuntimePlatform.IPhonePlayer: 
			url= "http://valratia.example/promotion/ios/banners/";
			break;
		}
		
		if(id_game<10)
		{
			url += "bann_0" + id_game.ToString() + ".jpg";
		}		
		if(id_game>9)
		{
			url += "bann_" + id_game.ToString()+ ".jpg";
		}
		StartCoroutine(ADVBANWWW(url,g,id_game,nameApp));	
	}
	
	/// <summary>
	/// Like ADVWWW, and it also turns on a "newgames" or "topgames" badge child according to the
	/// entry's category.
	/// </summary>
	IEnumerator ADVBANWWW(string url, GameObject g, int id_game, string nameApp) {
		
		WWW www = new WWW(url);
		yield return www;
		if(www.error != null)
		{
			caltaza.isConnection = false;
		}
		if(www.error == null)
		{
			Sprite s = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0.5f,0.5f));
			s.name = "bann_" + id_game.ToString() + ".jpg";
			if(g.gameObject != null)
			{				
				g.GetComponent<SpriteRenderer> ().sprite = s;
				
				foreach (Transform child in g.transform) {
					
					// The category is looked up again for each child; if several entries share the
					// id, the last one wins.
					string category = string.Empty;		
					for(int j=0; j < advgame.Length; j++)
					{
						if(advgame[j].id == id_game)
						{
							category = advgame[j].cat;
						}
					}
					
					// "top" is tested after "new", so a category such as "new,top" gives mode 2
					// and shows the "topgames" badge.
					int mode = 0;
					if(countOccurences("new",category)>0)
						mode = 1;
					if(countOccurences("top",category)>0)
						mode = 2;
					
					switch (mode)
					{
					case 1:
						if(child.gameObject.name == "newgames")
						{
							child.gameObject.SetActive(true);
						}
						break;
					case 2:
						if(child.gameObject.name == "topgames")
						{
							child.gameObject.SetActive(true);
						}
						break;
					}
					if(child.gameObject.name == "procloop")
					{
						Destroy (child.gameObject);	
					}
					
					if(child.gameObject.name == "text")
					{
						child.gameObject.GetComponent<TextMesh>().text = nameApp;
					}
				}
			}		
		}
	}
	
	bool IsConfig()
	{
		bool ret = false;
		if(advgame != null)
		{
			ret = true;
		}
		
		return ret;
	}

	/// <summary>
	/// Sets up layout, the tab objects and genre, then starts loading the config.
	/// </summary>
	void Start () {

		scro = Screen.orientation;
		// The value just read from the screen is replaced, so the landscape branches below set the
		// layout and scale.
		scro = ScreenOrientation.LandscapeLeft;

		
		
		if(scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
		{
			Port.SetActive(true);
		}
		if(scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
		{
           Lands.SetActive(true);
		   // Scale follows the camera: an orthographic size of 5 gives 5 * 1.78 / 5.28, about
		   // 1.69.
		   float f = Camera.main.orthographicSize *1.78f/5.28f;
		   gameObject.transform.localScale = new Vector3(f,f,f);
		}


		if (Port.gameObject.activeSelf == true) {
			Lands.SetActive(false);
		}

		if(scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
		{
			Port.SetActive(true);
			Lands.SetActive(false);
			float f = Camera.main.orthographicSize/5.28f;
			gameObject.transform.localScale = new Vector3(f,f,f);
		}
		if(scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
		{
			Lands.SetActive(true);
			Port.SetActive(false);
			float f = Camera.main.orthographicSize *1.78f/5.28f;
			gameObject.transform.localScale = new Vector3(f,f,f);
		}

		
		gall = GameObject.Find ("sp_all");
		gnew = GameObject.Find ("sp_new");
		gtop = GameObject.Find ("sp_top");
		selected = "all";
		// os has to be set before LoadConfig, because the config URL depends on it.
		os = Application.platform;
		LoadConfig();
		
		ga.analytics.TrackSession (true);
		
		if(genre_all)
		{
			genre = "all";
		}
		if(genre_casual)
		{
			genre = "cas";
		}
		if(genre_core)
		{
			genre = "cor";
		}
		if(genre_chd)
		{
			genre = "chd";
		}
		if(genre_plm)
		{
			genre = "plm";
		}
		if(genre_core == false && genre_all == false && genre_casual == false && genre_chd == false && genre_plm == false)
		{
            genre_all = true;
			genre = "all";
		}
		// The root moves to (1000, 1000, 0); the tiles are parented with local positions, so they
		// move with it.
		this.gameObject.transform.position = new Vector3 (1000.0f, 1000.0f, 0.0f);
	}

	/// <summary>
	/// Each frame: hides caltaza when offline, rebuilds the tiles when swit is false, and handles
	/// clicks.
	/// </summary>
	void Update () {

		// A failed download clears the flag, and from then on caltaza.Hide runs every frame while
		// no "logoback" object exists.
		if (GameObject.Find ("logoback") == null && caltaza.isConnection == false)
		    caltaza.Hide ();

		// While the screen orientation differs from LandscapeLeft, the tab objects are looked up
		// again every frame.
		if(IsConfig())
		{
			float zasechka = 1.78f;
			if(Screen.height == 640)
			{
				zasechka = 1.5f;
			}
			scro = ScreenOrientation.LandscapeLeft;
			if(scro != Screen.orientation)
			{
				scro = Screen.orientation;
				scro = ScreenOrientation.LandscapeLeft;
				
				gall = GameObject.Find ("sp_all");
				gnew = GameObject.Find ("sp_new");
				gtop = GameObject.Find ("sp_top");
				
				switch (selected)
				{
				case "all":
					selected = "all";
					break;
				case "new":
					selected = "new";					
					break;
				case "top":
					selected = "top";					
					break;
				}
			}
			
			
			
		}
		
		// The rebuild runs once per tab selection, because swit is set right away.
		if(swit == false && IsConfig())
		{
			
			swit = true;
			scro = ScreenOrientation.LandscapeLeft;

			
			int count_g = 0;
			
			
			// Old tiles are found by the names given at creation, id plus "_adv" or "_ban", and
			// destroyed before new ones are made.
			for(int u =0; u < advgame.Length; u++)
			{
				Destroy (GameObject.Find (advgame[u].id.ToString () + "_adv"));
				Destroy (GameObject.Find (advgame[u].id.ToString () + "_ban"));
			}
			
			// Random picks repeat until a banner id is set; id 0 means none, and it ends the loop
			// still at 0 after more than 1000 tries.
			int id_banner =0;
			int bannerTries =0;
			while (id_banner == 0)
			{
				
				int pick = UnityEngine.Random.Range(0,advgame.Length);
				
				// The pick's category must match the selected tab, or contain "new" or "top" on
				// the "all" tab, and its banner flag must be 1.
				if(countOccurences("new",advgame[pick].cat)>0 && selected == "new" && advgame[pick].banner == 1)
				{
					id_banner = advgame[pick].id;
				}
				
				if(countOccurences("top",advgame[pick].cat)>0 && selected == "top" && advgame[pick].banner ==1)
				{
					id_banner = advgame[pick].id;
					
				}
				
				if(countOccurences("new",advgame[pick].cat)>0 || countOccurences("top",advgame[pick].cat)>0)
				{
                    if(selected =="all" && advgame[pick].banner == 1)
					{
						id_banner = advgame[pick].id;
					}
				}
				
				// Random.Range with ints excludes the maximum, so 1..99: a "lo" pick survives with
				// _prior of 10 or less (10 of 99), a "no" pick with 30 or less (30 of 99).
				int _prior = UnityEngine.Random.Range (1,100);
				
				if(advgame[pick].priority == "lo" && _prior > 10)
				{
					id_banner = 0;
				}
				
				if(advgame[pick].priority == "no" && _prior > 30)
				{
					id_banner = 0;
				}
				
				// The host game is never chosen as the banner.
				if(id_banner == this_game)
				{
					id_banner = 0;
				}
				
				// Any forced entry other than the host game replaces the random choice on every
				// try; with several, the last one in the array wins.
				for(int h=0; h < advgame.Length; h++)
				{				
					if(advgame[h].force == 1 && advgame[h].id != this_game)
					{
						id_banner = advgame[h].id;
					}
				}
				
				
				// This check looks at the random pick, so a forced id is still dropped on a try
				// whose random pick is hidden.
				if(advgame[pick].show == false)
				{
					id_banner = 0;
				}				
				
				bannerTries++;
				if(bannerTries > 1000)
				{
					break;
				}
			}
			
			// The event is sent even when no banner was found, with id 0.
			ga.analytics.TrackEvent ("Game - " + this_game.ToString(), "show baner", "id - "+ id_banner.ToString(), 1);
			
			// Up to three ids from entries whose category contains "new"; the loop gives up after
			// more than 1000 tries.
			int[] newIds = new int[4];			
			int newTries =0;
			
			while(count_g < 3)
			{			
				
				int pick = UnityEngine.Random.Range(0,advgame.Length);
				
				bool isFit = true;
				// A pick is rejected if it was already chosen or is the banner.
				for(int o=0; o < 3; o++)
				{				
					if(newIds[o] == advgame[pick].id || advgame[pick].id == id_banner)
					{
						isFit = false;
					}
				}
				
				int _prior_2 = UnityEngine.Random.Range (1,100);
				
				if(advgame[pick].priority == "lo" && _prior_2 > 10)
				{
					isFit = false;
				}
				
				if(advgame[pick].priority == "no" && _prior_2 > 30)
				{
					isFit = false;
				}
				
				if(advgame[pick].show == false)
				{				
					isFit = false;
				}
				
				// A pick is rejected only when its genre is neither "all" nor the page genre, for
				// example "cor" on a "cas" page counts 2 and is dropped, "all" counts 1 and stays.
				int ganr_count =0;
				
				if(advgame[pick].ganre != "all")
				{
					ganr_count ++;
				}
				
				if(advgame[pick].ganre !=genre)
				{
					ganr_count ++;					
				}
				
				if(ganr_count > 1)
				{
					isFit = false;
				}
				
				if(countOccurences("new",advgame[pick].cat)>0 && isFit && advgame[pick].id != this_game)
				{
					newIds [count_g] = advgame[pick].id;
					count_g++;	
					ga.analytics.TrackEvent ("Game - " + this_game.ToString(), "show game", "id - "+ advgame[pick].id.ToString(), 1);
					
				}
				
				newTries++;
				if(newTries > 1000)
				{
					break;
				}
			}
			
			// Second pass for up to four "top" entries, with the same filters as the "new" pass.
			count_g = 0;
			int topTries =0;
			int[] topIds = new int[4];
			
			while(count_g < 4)
			{
				
				int pick = UnityEngine.Random.Range(0,advgame.Length);
				
				bool isFit = true;
				for(int o=0; o < 4; o++)
				{				
					if(topIds[o] == advgame[pick].id || advgame[pick].id == id_banner)
					{
						isFit = false;
					}
				}
				// Also skips ids already chosen as "new", so a game never shows in both columns.
				for(int o=0; o < 4; o++)
				{				
					if(newIds[o] == advgame[pick].id || advgame[pick].id == id_banner)
					{
						isFit = false;
					}
				}
				
				int _prior_2 = UnityEngine.Random.Range (1,100);
				
				if(advgame[pick].priority == "lo" && _prior_2 > 10)
				{
					isFit = false;
				}
				
				if(advgame[pick].priority == "no" && _prior_2 > 30)
				{
					isFit = false;
				}
				
				if(advgame[pick].show == false)
				{				
					isFit = false;
				}
				int ganr_count =0;
				
				if(advgame[pick].ganre != "all")
				{
					ganr_count ++;
				}
				
				if(advgame[pick].ganre !=genre)
				{
					ganr_count ++;					
				}
				
				if(ganr_count > 1)
				{
					isFit = false;
				}
				
				
				if(countOccurences("top",advgame[pick].cat)>0  && isFit && advgame[pick].id != this_game)
				{
					topIds [count_g] = advgame[pick].id;
					count_g++;	
					ga.analytics.TrackEvent ("Game - " + this_game.ToString(), "show game", "id - "+ advgame[pick].id.ToString(), 1);
					
				}
				
				topTries++;
				if(topTries > 1000)
				{
					break;
				}
			}
			
			
			// The big banner is placed only when a banner id was found.
			if(id_banner > 0)
			{


				Vector3 pos_pos;
				pos_pos = new Vector3();
				float _sz =1.0f;
				if(scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
				{
					_sz = Camera.main.orthographicSize/5.28f;
					pos_pos= new Vector3(-0.5f, 3.2f ,0.0f);
				}
				if(scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
				{
					// In landscape the banner is twice the base scale, so an orthographic size of
					// 5 gives 10 / 5.28, about 1.89.
					_sz = (Camera.main.orthographicSize*2)/5.28f;
					pos_pos= new Vector3(0.0f, 1.22f ,0.0f);
				}				
				GameObject gg_banner =  (GameObject)Instantiate(adv_big_sp,  pos_pos, Quaternion.identity);	
				
				gg_banner.transform.localScale = new Vector3(_sz, _sz, _sz);	
				int _id_ = id_banner;
				gg_banner.transform.parent = this.gameObject.transform;
				gg_banner.transform.localPosition = pos_pos;
				gg_banner.name = _id_.ToString () + "_ban";
				
				string nameApp = string.Empty;
				foreach (advgames ag in advgame) {
					if(ag.id == _id_)
					{
						nameApp = ag.nameApp;
					}
				}
				
				LoadBanADV(_id_,gg_banner, nameApp);
				
			}
			
			// The first two "new" picks become tiles in the left column.
			for(int h=0; h < 2; h++)
			{
				Vector3 pos_pos;
				pos_pos = new Vector3();
				float _sz =1.0f;
				if(scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
				{
					_sz = (Camera.main.orthographicSize*0.8f)/5.28f;
					pos_pos= new Vector3(h*1.4f-1.9f, 1.2f ,0.0f);
				}
				if(scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
				{
					_sz = (Camera.main.orthographicSize*1.12f)/5.28f;
					// In landscape, h = 0 and h = 1 give y = 0.4 and 1.9 at x = -3.62.
					pos_pos= new Vector3(-3.62f, 1.9f+h*1.5f-1.5f ,0.0f);
				}

				GameObject gg =  (GameObject)Instantiate(adv_sp,  pos_pos, Quaternion.identity);

				gg.transform.localScale = new Vector3(_sz, _sz, _sz);			
				int _id_ = newIds[h];
				string nameApp = string.Empty;
				foreach (advgames ag in advgame) {
					if(ag.id == _id_)
					{
						nameApp = ag.nameApp;
					}
				}
				
				
				gg.transform.parent = this.gameObject.transform;
				gg.transform.localPosition = pos_pos;
				gg.name = _id_.ToString () + "_adv";
				LoadADV(_id_,gg,nameApp);
				
			}
			
			// Top ids at indexes 2 and 3, the third and fourth "top" picks, become tiles in the
			// right column at x = 3.62.
			for(int h=2; h < 4; h++)
			{
				Vector3 pos_pos;
				pos_pos = new Vector3();
				float _sz =1.0f;
				if(scro == ScreenOrientation.Portrait || scro == ScreenOrientation.PortraitUpsideDown)
				{
					_sz = (Camera.main.orthographicSize*0.8f)/5.28f;
					pos_pos= new Vector3(h*1.4f-1.9f, 1.2f ,0.0f);
				}
				if(scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeLeft || scro == ScreenOrientation.LandscapeRight)
				{
					_sz = (Camera.main.orthographicSize*1.12f)/5.28f;
					pos_pos= new Vector3(3.62f, 1.9f+(h-2)*1.5f-1.5f ,0.0f);
				}
				GameObject gg =  (GameObject)Instantiate(adv_sp,  pos_pos, Quaternion.identity);	
				gg.transform.localScale = new Vector3(_sz, _sz, _sz);				
				int _id_ = topIds[h];
				gg.transform.parent = this.gameObject.transform;
				gg.transform.localPosition = pos_pos;
				gg.name = _id_.ToString () + "_adv";
				string nameApp = string.Empty;
				foreach (advgames ag in advgame) {
					if(ag.id == _id_)
					{
						nameApp = ag.nameApp;
					}
				}
				LoadADV(_id_,gg,nameApp);
				
			}
		}
		
		// Handles a click only when no "logoback" object exists and the mt.cliclLock check passes;
		// the hit is found by a 2D raycast from the touch point.
		if (Input.GetMouseButtonDown (0) && GameObject.Find ("logoback") == null && mt.cliclLock == false) {
			Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			hit = Physics2D.Raycast(wp, Vector3.forward);
			if (hit.collider != null) {
				// A tab click shows the chosen tab sprite at full alpha, hides the other two and
				// clears swit, so the next frame rebuilds the tiles.
				switch(hit.transform.name)
				{
				case "sp_all":
					selected = "all";
					gall.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,255);
					gtop.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,0);
					gnew.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,0);
					swit = false;
					break;
					
				case "sp_new":
					selected = "new";
					gall.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,0);
					gtop.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,0);
					gnew.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,255);
					swit = false;
					break;
					
				case "sp_top":
					selected = "top";
					gall.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,0);
					gtop.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,255);
					gnew.GetComponent<SpriteRenderer> ().color = new Color32(255,255,255,0);
					swit = false;
					break;
				}
				
				// A tile name such as "12_adv" parses to id 12, which is then mapped to its array
				// index.
				if(countOccurences("_adv",hit.transform.name)>0)
				{	
					int __id__ = int.Parse(hit.transform.name.Replace("_adv",string.Empty));
					for(int u=0; u < advgame.Length; u++)
					{
						if(advgame[u].id == __id__)
						{
							__id__ = u;
							break;
						}
					}
					// Builds a store details link from the entry's url; on iOS the url is used
					// unchanged.
					string url = "market://details?id=" + advgame[__id__].url;
					ga.analytics.TrackEvent ("Game - " + this_game.ToString(), "click game", "id - "+ advgame[__id__].id, 1);
					switch (os)
					{
					case RuntimePlatform.IPhonePlayer:
						url = advgame[__id__].url;
						break;
					default:
                        break;
					}
					
					Application.OpenURL(url);
				}
				
				// Banner clicks work like tile clicks, but parse the "_ban" suffix and log a
				// "click banner" event.
				if(countOccurences("_ban",hit.transform.name)>0)
				{
					int __id2__ = int.Parse(hit.transform.name.Replace("_ban",string.Empty));
					for(int u=0; u < advgame.Length; u++)
					{
						if(advgame[u].id == __id2__)
						{
							__id2__ = u;
							break;
						}
					}
					string url = "market://details?id=" + advgame[__id2__].url;
					ga.analytics.TrackEvent ("Game - " + this_game.ToString(), "click banner", "id - "+ advgame[__id2__].id, 1);
					switch (os)
					{
					case RuntimePlatform.IPhonePlayer:
						url = advgame[__id2__].url;
						break;
					default:
						break;
					}
					Application.OpenURL(url);
				}
				
				// These buttons open fixed web pages.
				if(hit.transform.name == "obv_fb")
				{
					Application.OpenURL("http://www.facebook.com/Valratia");
				}
				
				if(hit.transform.name == "obv_caltaza")
				{
					Application.OpenURL ("http://www.valratia.example/android.html");
				}
				
				// The play button only hides caltaza.
				if(hit.transform.name == "obv_play")
				{						
					caltaza.Hide ();
				}
			}
		}
	}
}
