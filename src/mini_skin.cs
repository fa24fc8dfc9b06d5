using UnityEngine;

/// <summary>
/// The small skin icon beside a player's name; type is an etype name (empty means easy).
/// </summary>
public class mini_skin : MonoBehaviour {

	public SpriteRenderer icon;

	public void SetSkin (string type, int num) {
		MSD m = FindObjectOfType<MSD>();
		Sprite[] s = m.Easy;
		if (type == manager_skin.etype.flags.ToString()) s = m.Flags;
		if (type == manager_skin.etype.premium.ToString()) s = m.PremiumS1;
		if (type == manager_skin.etype.pseudo.ToString()) s = m.PseudoS1;
		if (type == manager_skin.etype.d3D.ToString()) s = m.S3dS1;
		if (num >= 0 && num < s.Length) icon.sprite = s[num];
	}
}
