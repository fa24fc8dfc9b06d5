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
}
