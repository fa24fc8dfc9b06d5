/*
 * Loads the scene named by scene once time seconds have passed, scheduled through Invoke from
 * Start.
 */
using UnityEngine;

public class logo : MonoBehaviour
{
	public float time;
	public string scene;
	public logo(){}
	private void open()
	{
		Application.LoadLevel(scene);
	}

	private void Start()
	{
		   Invoke("open", time);
	}

	private void Update()
	{
	}
}
