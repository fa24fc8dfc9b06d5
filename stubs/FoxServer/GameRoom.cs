// Stand-in for a game room of the game's server: members, and those told to join it (pending).
using System.Collections.Generic;

namespace FoxServer
{
    public class GameRoom
    {
        public int Id, Layer;
        public string Name;
        public bool Blitz, Open = true;
        public List<Session> Members = new List<Session>();
        public List<Session> Pending = new List<Session>();
    }
}
