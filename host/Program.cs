using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: settings from the environment (UNITY_PREFS the PlayerPrefs file, FOX_HOST and
/// FOX_PORT the game server, PROMO_URL the cross-promo feed with its banners/ beside it,
/// VK_ACCOUNT read by the VK stand-in, ANDROID_INSTALLED read by the device stand-in, URL_MAP read by
/// the WWW stand-in), the first
/// scene (argument, else "logo"), then the frame loop at 60 frames a second with the typed
/// commands read from stdin.
/// Game logs go to stderr. End of input or "quit" ends it.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable("UNITY_PREFS");
		if (!string.IsNullOrEmpty(prefs)) PlayerPrefs.FilePath = prefs;
		string host = Environment.GetEnvironmentVariable("FOX_HOST");
		if (!string.IsNullOrEmpty(host)) Scenes.FoxHost = host;
		int port;
		if (int.TryParse(Environment.GetEnvironmentVariable("FOX_PORT"), out port)) Scenes.FoxPort = port;
		string promo = Environment.GetEnvironmentVariable("PROMO_URL");
		if (!string.IsNullOrEmpty(promo)) Scenes.PromoUrl = promo;
		Host.Log = s => Console.Error.WriteLine("[" + Time.time.ToString("0.00") + " " + Application.loadedLevelName + "] " + s);
		Scenes.RegisterAll();
		Host.LoadScene(args.Length > 0 ? args[0] : "logo");

		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string l;
			while ((l = Console.ReadLine()) != null) lines.Add(l);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		var clock = Stopwatch.StartNew();
		double next = 0;
		float until = 0, wait = 0;
		while (!Host.Quit)
		{
			string line;
			if (Time.time < until) { }
			else if (lines.TryTake(out line))
			{
				// "wait" passes as game time passes on a device, so the server's answers come in it.
				bool isWait = Commands.IsWait(line, out wait);
				if (isWait) until = Time.time + wait;
				string answer = isWait ? "" : Commands.Run(line);
				if (answer.Length > 0) Console.WriteLine(answer);
			}
			else if (lines.IsCompleted) break;
			Host.Step();
			next = Math.Max(next + 1000.0 / 60, clock.ElapsedMilliseconds);
			int sleep = (int)(next - clock.ElapsedMilliseconds);
			if (sleep > 0) Thread.Sleep(sleep);
		}
		PlayerPrefs.Save();
	}
}
