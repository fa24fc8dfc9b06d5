// Stand-in for the game's SmartFoxServer 2X server process: runs FoxServer.Server on 127.0.0.1 until killed (env FOX_PORT, FOX_CHAMP_SECONDS, FOX_DATA the accounts file, foxserver.json unless set).
using System;
using System.Threading;

namespace FoxServer
{
    public class Program
    {
        public static void Main()
        {
            int port, seconds;
            if (!int.TryParse(Environment.GetEnvironmentVariable("FOX_PORT"), out port)) port = 9933;
            int.TryParse(Environment.GetEnvironmentVariable("FOX_CHAMP_SECONDS"), out seconds);
            Server server = Server.Start(port, seconds, Environment.GetEnvironmentVariable("FOX_DATA") ?? "foxserver.json");
            Console.WriteLine("FoxServer on 127.0.0.1:" + server.Port + ", zone MiniFootbal, championship " + (seconds > 0 ? seconds + " s" : "1 and 7 days"));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
