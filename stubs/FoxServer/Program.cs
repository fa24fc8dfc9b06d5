// Stand-in for the game's SmartFoxServer 2X server process: runs FoxServer.Server on 127.0.0.1 until killed (env FOX_PORT, FOX_CHAMP_SECONDS).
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
            if (!int.TryParse(Environment.GetEnvironmentVariable("FOX_CHAMP_SECONDS"), out seconds)) seconds = 7 * 24 * 3600;
            Server server = Server.Start(port, seconds);
            Console.WriteLine("FoxServer on 127.0.0.1:" + server.Port + ", zone MiniFootbal, championship " + seconds + " s");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
