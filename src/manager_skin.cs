using UnityEngine;

/// <summary>
/// Dresses a piece from MSD's sprites: the skin of a type and number over the base baseNum.
/// player1's pieces take the saved skin at start; player2's are set by main and streaming.
/// </summary>
public class manager_skin : MonoBehaviour {

	public enum etype { easy, flags, premium, pseudo, d3D }

	public SpriteRenderer skin;
	public SpriteRenderer skin2;
	public SpriteRenderer baseSkin;

	void Start () {
		if (GetComponent<fishka>().player == mt.eplayer.player1) {
			etype t = etype.easy;
			foreach (etype e in System.Enum.GetValues(typeof(etype)))
				if (e.ToString() == PlayerPrefs.GetString("type_skin")) t = e;
			SetSkin(t, PlayerPrefs.GetInt("num_skin"), PlayerPrefs.GetInt("num_base"));
		}
	}

	/// <summary>
	/// Premium, pseudo and 3D skins have a second layer; numbers outside the arrays are ignored.
	/// </summary>
	public void SetSkin (etype type, int num, int baseNum) {
		MSD m = FindObjectOfType<MSD>();
		Sprite[] s1 = m.Easy;
		Sprite[] s2 = null;
		if (type == etype.flags) s1 = m.Flags;
		if (type == etype.premium) { s1 = m.PremiumS1; s2 = m.PremiumS2; }
		if (type == etype.pseudo) { s1 = m.PseudoS1; s2 = m.PseudoS2; }
		if (type == etype.d3D) { s1 = m.S3dS1; s2 = m.S3dS2; }
		if (num >= 0 && num < s1.Length) skin.sprite = s1[num];
		bool second = s2 != null && num >= 0 && num < s2.Length;
		skin2.gameObject.SetActive(second);
		if (second) skin2.sprite = s2[num];
		if (baseNum >= 0 && baseNum < m.mainSh.Length) baseSkin.sprite = m.mainSh[baseNum];
	}
}
