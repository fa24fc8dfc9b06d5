// Stand-in for an account kept by the game's server: login, name, photo, saved progress, gems and championship membership.
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FoxServer
{
    public class Account
    {
        public string Login, Pass, Name;
        public byte[] Photo = new byte[0];
        public Dictionary<string, int> Stats = new Dictionary<string, int>();
        public HashSet<string> Skins = new HashSet<string>();
        public HashSet<int> Packs = new HashSet<int>();
        public bool Saved;
        public int Gems;
        [JsonIgnore] public Champ Champ;

        public int Get(string key)
        {
            int v;
            Stats.TryGetValue(key, out v);
            return v;
        }
    }
}
