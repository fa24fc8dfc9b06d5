using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as a new process starts it: the engine reset, the game's static state of the last test
// cleared (it would keep fox from starting or signing in, and its chat would show the last server's
// messages), the host's scenes registered.
static class Fresh
{
	internal static void Game(string prefs, int port = 1)
	{
		Host.Reset();
		PlayerPrefs.FilePath = prefs;
		fox.isLogin = fox.isLoginLoad = fox.isReciveDataSave = mt.online = false;
		mt.user1.id = null;
		((System.Collections.Generic.List<Chat.Message>)Chat.GetMessages()).Clear();
		Scenes.RegisterAll();
		Scenes.FoxPort = port;
	}

	// The host program in a child process with these settings (NAME=VALUE); its output and log lines go
	// into output as they come.
	internal static Process Start(List<string> output, params string[] env)
	{
		var psi = new ProcessStartInfo("dotnet", Path.Combine(Path.GetDirectoryName(typeof(Scenes).Assembly.Location), "host.dll"))
			{ RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (string e in env) psi.Environment[e.Substring(0, e.IndexOf('='))] = e.Substring(e.IndexOf('=') + 1);
		var p = Process.Start(psi);
		DataReceivedEventHandler add = (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
		p.OutputDataReceived += add;
		p.ErrorDataReceived += add;
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
		return p;
	}

	// The host fed the commands; its output and log, or what came of them when it has not ended after the seconds.
	internal static string Run(string commands, int seconds, params string[] env)
	{
		var output = new List<string>();
		var p = Start(output, env);
		p.StandardInput.Write(commands);
		p.StandardInput.Close();
		if (!p.WaitForExit(seconds * 1000)) p.Kill();
		p.WaitForExit();
		lock (output) return string.Join("\n", output);
	}
}
