/*
 * Holds sprite sets and matching Coins integer arrays, plus the integer kvant, all assigned in the
 * inspector; Start and Update are empty, so the class only stores this data.
 */
using UnityEngine;

public class MSD : MonoBehaviour {
	public	Sprite[]	Easy;
	public	Sprite[]	Flags;
	public	Sprite[]	PremiumS1;
	public	Sprite[]	PremiumS2;
	public	Sprite[]	PseudoS1;
	public	Sprite[]	PseudoS2;
	public	Sprite[]	S3dS1;
	public	Sprite[]	S3dS2;
	public	Sprite[]	mainSp;
	public	Sprite[]	mainSh;

	public	int[]	CoinsEasy;
	public	int[]	CoinsFlags;
	public	int[]	CoinsPremium;
	public	int[]	CoinsPseudo;
	public	int[]	CoinsS3dS1;
	public	int[]	CoinsMainSp;

	public	int		kvant;
	// Use this for initialization
	void Start () {
	
		}
	
	// Update is called once per frame
	void Update () {
	
	}
}
