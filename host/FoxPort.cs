using UnityEngine;

/// <summary>
/// Beside fox on the inviteManager prefab when the server is on another port than 9933: fox.Start
/// connects to 9933 as written, so this sets the port on fox's config and connects again in the
/// same frame, before the first attempt's answer is read.
/// </summary>
public class FoxPort : MonoBehaviour
{
	public int port = 9933;

	void Start()
	{
		if (fox.cfg == null || fox.cfg.Port == port) return;
		fox.cfg.Port = port;
		GetComponent<fox>().Connection();
	}
}
