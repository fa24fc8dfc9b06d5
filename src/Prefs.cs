using UnityEngine;

/// <summary>
/// PlayerPrefs under the same plain keys, with a default for a missing key and bools kept as 0/1 ints.
/// </summary>
public static class Prefs
{
	public static int GetInt(string key, int def = 0)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : def;
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static string GetString(string key, string def = "")
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : def;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static bool GetBool(string key, bool def = false)
	{
		return GetInt(key, def ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
