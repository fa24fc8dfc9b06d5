// Stand-in for a championship round of the game's server: its end, jackpot and members' scores.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FoxServer
{
    public class Champ
    {
        public int Id, Jackpot;
        public DateTime End;
        public Dictionary<string, int> Scores = new Dictionary<string, int>();

        public bool Over { get { return DateTime.UtcNow >= End; } }

        public List<string> Ranking()
        {
            return Scores.OrderByDescending(kv => kv.Value).Select(kv => kv.Key).ToList();
        }
    }
}
