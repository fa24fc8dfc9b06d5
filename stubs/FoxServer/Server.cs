// Stand-in for the game's SmartFoxServer 2X server, zone "MiniFootbal": keeps users, rooms and championships in memory, the accounts also in a file when given one, and answers from what it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace FoxServer
{
    public class Server
    {
        const string Zone = "MiniFootbal";
        const int ChampStartScore = 100;
        // The entry fee of championship 1 (one day) and 2 (seven days), as the client takes it (startChamp day1Cost, day7Cost).
        const int Day1Fee = 1000, Day7Fee = 5000;
        // The client counts down a championship's seconds less 1800 (fox.cs), so they are sent with 1800 added.
        const int ChampMargin = 1800;
        static readonly string[] Stats = { "coins", "gold", "aims", "level", "totalexp", "currentexp", "levelexp", "wins", "fwins", "goals", "countgames",
            "countchamp2", "countchamp3", "countchamp4", "winchamp2", "winchamp3", "winchamp4", "countchamp1day", "countchamp7day", "maxchamp1day", "maxchamp7day", "like" };
        // "set" leaves money and likes alone: only add/remove (and AddLikeToUser) change them.
        static readonly string[] Kept = { "coins", "gold", "aims", "like" };
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

        TcpListener listener;
        string file;
        int champSeconds, lastId, lastGuest, lastRoom, lastInvite;
        Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        List<Session> sessions = new List<Session>();
        List<GameRoom> rooms = new List<GameRoom>();
        Dictionary<int, Champ> champs = new Dictionary<int, Champ>();
        Dictionary<int, Session> invitations = new Dictionary<int, Session>();

        public int Port { get; private set; }

        // champSeconds 0: championship 1 lasts one day, 2 seven days. file: the accounts are read from it and written to it on each change.
        public static Server Start(int port, int champSeconds = 0, string file = null)
        {
            // Connections are accepted only on the loopback address, whereas SmartFoxServer 2X
            // binds the addresses and ports set in its own configuration.
            Server s = new Server { champSeconds = champSeconds, file = file, listener = new TcpListener(IPAddress.Loopback, port) };
            if (file != null && File.Exists(file)) s.accounts = JsonSerializer.Deserialize<Dictionary<string, Account>>(File.ReadAllText(file), Json);
            s.listener.Start();
            s.Port = ((IPEndPoint)s.listener.LocalEndpoint).Port;
            new Thread(s.Accept) { IsBackground = true }.Start();
            return s;
        }

        public void Stop()
        {
            listener.Stop();
            lock (sessions) foreach (Session s in sessions) s.Client.Close();
        }

        // Listens again on the same port after Stop, the accounts kept: the service back up with its data.
        public void Restart()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    Session s = new Session(listener.AcceptTcpClient());
                    lock (sessions) sessions.Add(s);
                    new Thread(() => Serve(s)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        void Serve(Session s)
        {
            try
            {
                SFSObject o;
                while ((o = s.Read()) != null)
                    lock (sessions) Handle(s, o);
            }
            catch (Exception e) when (!(e is IOException || e is ObjectDisposedException)) { Console.Error.WriteLine(e); }
            catch (Exception) { }
            lock (sessions)
            {
                Drop(s);
                sessions.Remove(s);
            }
            s.Client.Close();
        }

        void Handle(Session s, SFSObject o)
        {
            string c = o.GetUtfString("c");
            ISFSObject p = o.GetSFSObject("params");
            if (c == "login") Login(s, o.GetUtfString("user"), o.GetUtfString("pass"), o.GetUtfString("zone"), p);
            else if (s.Acc == null) return;
            else if (c == "logout") Drop(s);
            else if (c == "join") Join(s, rooms.Find(r => r.Name == o.GetUtfString("name")));
            else if (c == "leave")
            {
                Unpend(s);
                Leave(s, RoomOf(s, o.GetInt("room")));
            }
            else if (c == "invite")
            {
                foreach (int id in o.GetSFSArray("users"))
                {
                    Session t = sessions.Find(x => x.Acc != null && x.Id == id);
                    if (t == null) continue;
                    // An invitation stays stored until someone replies to its id, whereas in
                    // SmartFoxServer 2X an invitation expires once its seconds for an answer have
                    // passed.
                    invitations[++lastInvite] = s;
                    Ev(t, SFSEvent.INVITATION, "id", lastInvite, "user", s.User(), "params", p);
                }
            }
            else if (c == "invreply")
            {
                Session t;
                if (invitations.Remove(o.GetInt("id"), out t) && t.Acc != null)
                    Ev(t, SFSEvent.INVITATION_REPLY, "user", s.User(), "reply", o.GetInt("reply"));
            }
            else if (c == "ext") Command(s, o.GetUtfString("cmd"), p, RoomOf(s, o.GetInt("room")));
        }

        // {evt:"login"}: an empty login makes a new guest account; {evt:"reg"}: a new account with the given name and photo.
        void Login(Session s, string login, string pass, string zone, ISFSObject p)
        {
            bool reg = p != null && p.GetUtfString("evt") == "reg";
            Account a = null;
            if (!string.IsNullOrEmpty(login)) accounts.TryGetValue(login, out a);
            string error = s.Acc != null ? "Already logged in" : zone != Zone ? "Unknown zone " + zone
                : a == null && !reg && !string.IsNullOrEmpty(login) ? "Unknown login" : a != null && a.Pass != pass ? "Wrong password" : null;
            if (error != null)
            {
                Ev(s, SFSEvent.LOGIN_ERROR, "errorMessage", error);
                return;
            }
            bool isNew = a == null;
            if (isNew)
            {
                while (string.IsNullOrEmpty(login) || accounts.ContainsKey(login)) login = "guest" + ++lastGuest;
                a = new Account { Login = login, Pass = string.IsNullOrEmpty(pass) ? Guid.NewGuid().ToString("N").Substring(0, 8) : pass, Name = reg ? p.GetUtfString("name") : login };
                if (reg && p.GetByteArray("photo") != null) a.Photo = p.GetByteArray("photo").Bytes;
                accounts[login] = a;
                Save();
            }
            foreach (Session old in sessions.Where(x => x.Acc == a).ToList())
            {
                Drop(old);
                old.Client.Close();
            }
            s.Acc = a;
            s.Id = ++lastId;
            SFSObject data = Obj("name", a.Name, "new", isNew);
            if (isNew)
            {
                data.PutUtfString("login", a.Login);
                data.PutUtfString("pass", a.Pass);
            }
            Ev(s, SFSEvent.LOGIN, "user", s.User(), "data", data, "zone", zone);
        }

        void Drop(Session s)
        {
            if (s.Acc == null) return;
            Unpend(s);
            foreach (GameRoom r in rooms.Where(r => r.Members.Contains(s)).ToList()) Leave(s, r);
            s.Button = -1;
            s.Acc = null;
        }

        void Unpend(Session s)
        {
            foreach (GameRoom r in rooms) r.Pending.Remove(s);
            rooms.RemoveAll(r => r.Members.Count + r.Pending.Count == 0);
        }

        GameRoom RoomOf(Session s, int id)
        {
            return rooms.LastOrDefault(r => r.Members.Contains(s) && (id < 0 || r.Id == id));
        }

        void Join(Session s, GameRoom r)
        {
            if (r != null && r.Members.Contains(s)) return;
            // A room holds at most two members here, whereas SmartFoxServer 2X takes a room's user
            // limit from the maxUsers in that room's settings.
            if (r == null || r.Members.Count >= 2)
            {
                Ev(s, SFSEvent.ROOM_JOIN_ERROR, "errorMessage", r == null ? "No such room" : "The room is full");
                return;
            }
            foreach (GameRoom old in rooms.Where(x => x.Members.Contains(s)).ToList()) Leave(s, old);
            r.Pending.Remove(s);
            r.Members.Add(s);
            Ev(s, SFSEvent.ROOM_JOIN, "room", r.Id, "roomName", r.Name);
            foreach (Session m in r.Members)
                if (m != s) Ev(m, SFSEvent.USER_ENTER_ROOM, "user", s.User(), "room", r.Id);
            if (r.Members.Count < 2) return;
            r.Open = false;
            foreach (Session m in r.Members) Ext(m, "active_room", Obj("active", true));
        }

        void Leave(Session s, GameRoom r)
        {
            if (r == null) return;
            foreach (Session m in r.Members) Ev(m, SFSEvent.USER_EXIT_ROOM, "user", s.User(), "room", r.Id);
            r.Members.Remove(s);
            rooms.RemoveAll(x => x.Members.Count + x.Pending.Count == 0);
        }

        void Command(Session s, string cmd, ISFSObject p, GameRoom room)
        {
            Account a = s.Acc;
            Champ c;
            SFSObject r;
            switch (cmd)
            {
                case "ping":
                    Ext(s, cmd, new SFSObject());
                    break;
                case "find-blitz":
                case "inviteGame":
                    Unpend(s);
                    bool blitz = cmd == "find-blitz";
                    int layer = p.GetInt("layer");
                    GameRoom g = blitz ? rooms.Find(x => x.Blitz && x.Open && x.Layer == layer && x.Members.Count + x.Pending.Count == 1 && !x.Members.Contains(s))
                        : rooms.Find(x => x.Name == p.GetUtfString("roomName"));
                    string state = g == null ? "create" : "found";
                    if (g == null)
                    {
                        lastRoom++;
                        rooms.Add(g = new GameRoom { Id = lastRoom, Blitz = blitz, Layer = layer, Name = blitz ? "blitz" + lastRoom : p.GetUtfString("roomName") });
                    }
                    g.Pending.Add(s);
                    Ext(s, "createdRoom", Obj("roomName", g.Name, "state", state));
                    break;
                case "update":
                    if (room != null)
                        foreach (Session m in room.Members)
                            if (m != s) Ext(m, cmd, p);
                    break;
                case "sendToChat":
                    foreach (Session m in sessions)
                        if (m.Acc != null) Ext(m, cmd, p);
                    break;
                case "getMeInfo":
                    Ext(s, cmd, Info(a.Login));
                    break;
                case "getUserInfo":
                    Ext(s, cmd, Info(p.GetUtfString("id")));
                    break;
                case "GetUserPhoto":
                    Ext(s, cmd, Info(p.GetUtfString("login")));
                    break;
                case "getUserStat":
                    Ext(s, cmd, Stat(p.GetUtfString("login")));
                    break;
                case "getUsersOnline":
                    Ext(s, cmd, Obj("users", Arr(p.GetUtfStringArray("users").Select(l => (object)Arr(UserId(l), l, UserId(l) != -1)).ToArray())));
                    break;
                case "getUsers":
                    Ext(s, cmd, Obj("users", Arr(sessions.Where(x => x.Acc != null).Select(x => (object)Arr(x.Id, x.Acc.Login)).ToArray())));
                    break;
                case "findusers":
                    string like = (p.GetUtfString("likename") ?? "").ToLower();
                    Ext(s, "findUsers", Obj("users", Arr(accounts.Values.Where(x => (x.Name ?? "").ToLower().Contains(like))
                        .Skip(p.GetInt("offset")).Take(20).Select(x => (object)Stat(x.Login)).ToArray())));
                    break;
                case "UpdateSaveData":
                    string action = p.GetUtfString("action");
                    if (action == "getAll")
                    {
                        if (!a.Saved) Apply(a, p, action);
                        r = Progress(a);
                        r.PutUtfString("action", action);
                    }
                    else
                    {
                        int pack = p.GetInt("packID");
                        bool done = !a.Packs.Add(pack);
                        if (!done) Apply(a, p, action);
                        r = Progress(a);
                        r.PutUtfString("action", "getOperationResult");
                        r.PutBool("extId", done);
                        r.PutInt("packID", pack);
                    }
                    Ext(s, cmd, r);
                    break;
                case "setGems":
                    int n = p.GetInt("count");
                    a.Gems = p.GetBool("add") ? a.Gems + n : p.GetBool("remove") ? a.Gems - n : n;
                    Save();
                    break;
                case "getGems":
                    Ext(s, cmd, Obj("count", a.Gems));
                    break;
                case "ChangeName":
                    a.Name = p.GetUtfString("newName");
                    Save();
                    break;
                case "AddLikeToUser":
                    Account liked = Find(p.GetUtfString("login"));
                    if (liked != null) liked.Stats["like"] = liked.Get("like") + p.GetInt("like");
                    Save();
                    break;
                case "getChampScore":
                    Ext(s, cmd, Score(a, Pick(a, p.GetInt("id"))));
                    break;
                case "startChamp":
                    if (a.Champ == null && p.GetInt("id") != 0)
                    {
                        a.Champ = Current(p.GetInt("id"));
                        a.Champ.Scores[a.Login] = ChampStartScore;
                        a.Champ.Jackpot += (p.GetInt("id") == 2 ? Day7Fee : Day1Fee);
                    }
                    Ext(s, cmd, Score(a, Pick(a, p.GetInt("id"))));
                    break;
                case "setChampScore":
                    string type = p.GetUtfString("type");
                    if (a.Champ != null && !a.Champ.Over)
                        a.Champ.Scores[a.Login] += type == "add" ? p.GetInt("score") : type == "remove" ? -p.GetInt("score") : 0;
                    Ext(s, cmd, Score(a, a.Champ));
                    break;
                case "getRaitingChampV2":
                    Ext(s, cmd, Rating(a, Pick(a, p.GetInt("id"))));
                    break;
                case "getRaitingChampOnline":
                    Ext(s, cmd, Rating(a, a.Champ));
                    break;
                case "getRaitingChamp":
                    Ext(s, cmd, Top(a, a.Champ));
                    break;
                case "PushChampButton":
                    s.Button = p.GetInt("buttonId");
                    Ext(s, "PushChampData", Obj("buttonId", s.Button, "count", sessions.Count(x => x.Acc != null && x.Acc.Champ == a.Champ && x.Button == s.Button)));
                    break;
                case "getLidersChampOfEnd":
                    c = a.Champ;
                    if (c == null || !c.Over)
                    {
                        Ext(s, cmd, Obj("endchamp", false));
                        break;
                    }
                    r = Top(a, c);
                    r.PutBool("endchamp", true);
                    r.PutInt("jackpot", c.Jackpot);
                    r.PutInt("id", c.Id);
                    a.Champ = null;
                    Ext(s, cmd, r);
                    break;
            }
        }

        // add/remove change each sent field by its value; set and a first getAll store it (set keeps the Kept fields).
        void Apply(Account a, ISFSObject p, string action)
        {
            foreach (string k in Stats)
                if (p.ContainsKey(k))
                    a.Stats[k] = action == "add" ? a.Get(k) + p.GetInt(k) : action == "remove" ? a.Get(k) - p.GetInt(k) : action == "set" && Kept.Contains(k) ? a.Get(k) : p.GetInt(k);
            foreach (string skin in (p.GetUtfString("skins") ?? "").Split(';'))
                if (skin != "") a.Skins.Add(skin);
            a.Saved = true;
            Save();
        }

        void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(accounts, Json));
        }

        SFSObject Progress(Account a)
        {
            SFSObject o = new SFSObject();
            foreach (string k in Stats) o.PutInt(k, a == null ? 0 : a.Get(k));
            o.PutUtfString("skins", a == null ? "" : string.Concat(a.Skins.Select(x => x + ";")));
            return o;
        }

        Account Find(string login)
        {
            Account a;
            accounts.TryGetValue(login ?? "", out a);
            return a;
        }

        // The user's SmartFox id when online, -2 when in a game of two, -1 when offline.
        int UserId(string login)
        {
            Session x = sessions.Find(m => m.Acc != null && m.Acc.Login == login);
            return x == null ? -1 : rooms.Any(r => r.Members.Count == 2 && r.Members.Contains(x)) ? -2 : x.Id;
        }

        SFSObject Info(string login)
        {
            Account a = Find(login);
            return Obj("find", a != null, "login", login, "name", a == null ? null : a.Name, "photo", new ByteArray(a == null ? new byte[0] : a.Photo));
        }

        SFSObject Stat(string login)
        {
            Account a = Find(login);
            SFSObject o = Progress(a);
            o.PutBool("find", a != null);
            o.PutUtfString("login", login);
            o.PutUtfString("name", a == null ? null : a.Name);
            o.PutInt("id", UserId(login));
            return o;
        }

        Champ Current(int id)
        {
            Champ c;
            if (!champs.TryGetValue(id, out c) || c.Over)
                champs[id] = c = new Champ { Id = id, End = DateTime.UtcNow.AddSeconds(champSeconds > 0 ? champSeconds : (id == 2 ? 7 : 1) * 24 * 3600) };
            return c;
        }

        // The championship a request means: the player's own for id 0 or its id, else the current one of that id.
        Champ Pick(Account a, int id)
        {
            return a.Champ != null && (id == 0 || a.Champ.Id == id) ? a.Champ : id != 0 ? Current(id) : null;
        }

        SFSObject Score(Account a, Champ c)
        {
            int seconds = c == null ? 0 : (int)(c.End - DateTime.UtcNow).TotalSeconds;
            return Obj("score", a.Champ == null ? 0 : a.Champ.Scores[a.Login], "time", Obj("seconds", seconds + ChampMargin, "id", c == null ? 0 : c.Id),
                "isMember", a.Champ != null, "id", a.Champ == null ? 0 : a.Champ.Id, "jackpot", c == null ? 0 : c.Jackpot);
        }

        SFSObject Row(Champ c, string login)
        {
            Account a = Find(login);
            int pos = c == null ? 0 : c.Ranking().IndexOf(login) + 1;
            return Obj("login", login, "name", a == null ? null : a.Name, "level", a == null ? 0 : a.Get("level"), "score", pos > 0 ? c.Scores[login] : 0, "position", pos);
        }

        SFSObject Top(Account a, Champ c)
        {
            List<string> rank = c == null ? new List<string>() : c.Ranking();
            return Obj("me", Row(c, a.Login), "users", Arr(rank.Take(10).Select(l => (object)Row(c, l)).ToArray()));
        }

        // The online rating: the members now logged in, with the top 10 beside.
        SFSObject Rating(Account a, Champ c)
        {
            List<string> rank = c == null ? new List<string>() : c.Ranking();
            return Obj("me", Row(c, a.Login), "users", Arr(rank.Where(l => UserId(l) != -1).Select(l => (object)Row(c, l)).ToArray()),
                "top10", Top(a, c), "id", c == null ? 0 : c.Id, "jackpot", c == null ? 0 : c.Jackpot);
        }

        void Ev(Session s, string e, params object[] kv)
        {
            SFSObject o = Obj(kv);
            o.PutUtfString("e", e);
            s.Send(o);
        }

        void Ext(Session s, string cmd, ISFSObject p)
        {
            Ev(s, SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", p);
        }

        static SFSObject Obj(params object[] kv)
        {
            SFSObject o = new SFSObject();
            for (int i = 0; i < kv.Length; i += 2)
            {
                string k = (string)kv[i];
                object v = kv[i + 1];
                if (v is int) o.PutInt(k, (int)v);
                else if (v is bool) o.PutBool(k, (bool)v);
                else if (v is ByteArray) o.PutByteArray(k, (ByteArray)v);
                else if (v is ISFSArray) o.PutSFSArray(k, (ISFSArray)v);
                else if (v is ISFSObject) o.PutSFSObject(k, (ISFSObject)v);
                else o.PutUtfString(k, (string)v);
            }
            return o;
        }

        static SFSArray Arr(params object[] items)
        {
            SFSArray a = new SFSArray();
            foreach (object v in items)
            {
                if (v is int) a.AddInt((int)v);
                else if (v is bool) a.AddBool((bool)v);
                else if (v is ISFSArray) a.AddSFSArray((ISFSArray)v);
                else if (v is ISFSObject) a.AddSFSObject((ISFSObject)v);
                else a.AddUtfString((string)v);
            }
            return a;
        }
    }
}
