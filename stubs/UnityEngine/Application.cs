// Stand-in for Unity's UnityEngine.Application and Screen: scene loading through Host, a fixed 1280x720 landscape Android device.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public static partial class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static partial class Application
	{
		public static void LoadLevel(string name) => Host.LoadScene(name);
		public static void LoadLevel(int index) => Host.LoadScene(index);
		public static int loadedLevel => Host.level;
		public static string loadedLevelName => Host.levelName;
		/// <summary>
		/// The URL is recorded in Host.OpenedUrls and logged, not opened as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Host.Log?.Invoke("OpenURL " + url); }
		public static void Quit() => Host.Quit = true;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>
		/// Read from the UNITY_LANGUAGE environment variable in any case, falling back to English;
		/// Unity asks the operating system instead.
		/// </summary>
		public static SystemLanguage systemLanguage =>
			Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_LANGUAGE") ?? "", true, out SystemLanguage l) ? l : SystemLanguage.English;
	}

	public static partial class Screen
	{
		public static int width => 1280;
		public static int height => 720;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout;
	}
}
