// Stand-in for SmartFoxServer 2X's Sfs2X.SmartFox client: one TCP connection to the server stand-in, frames of SFSObject binary with a 4-byte length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Requests;
using Sfs2X.Util;
using Inv = Sfs2X.Entities.Invitation;

namespace Sfs2X
{
    public class SmartFox
    {
        public bool ThreadSafeMode;
        public SFSRoomManager RoomManager = new SFSRoomManager();
        Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        Queue<BaseEvent> queue = new Queue<BaseEvent>();
        TcpClient client;
        NetworkStream stream;
        User me;

        public List<Room> JoinedRooms { get { return RoomManager.GetJoinedRooms(); } }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                EventListenerDelegate d;
                listeners.TryGetValue(eventType, out d);
                listeners[eventType] = d + listener;
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (listeners) listeners.Clear();
        }

        public void Connect(ConfigData cfg)
        {
            TcpClient c = new TcpClient();
            lock (this)
            {
                if (client != null) return;
                client = c;
            }
            new Thread(() => Run(c, cfg.Host, cfg.Port)) { IsBackground = true }.Start();
        }

        // Own Disconnect raises CONNECTION_LOST with reason "manual", as SmartFox does.
        public void Disconnect()
        {
            Lost(client, "manual");
        }

        public void KillConnection()
        {
            TcpClient c = client;
            if (c != null) c.Close();
        }

        public void ProcessEvents()
        {
            while (true)
            {
                BaseEvent e;
                lock (queue)
                {
                    if (queue.Count == 0) return;
                    e = queue.Dequeue();
                }
                Dispatch(e);
            }
        }

        public void Send(BaseRequest request)
        {
            byte[] b = request.Message.ToBinary().Bytes;
            lock (this)
            {
                // When not connected, the request is dropped with no message, whereas SmartFox
                // logs that the request cannot be sent.
                if (stream == null) return;
                try
                {
                    stream.Write(new byte[] { (byte)(b.Length >> 24), (byte)(b.Length >> 16), (byte)(b.Length >> 8), (byte)b.Length }, 0, 4);
                    stream.Write(b, 0, b.Length);
                }
                catch (Exception) { }
            }
        }

        void Run(TcpClient c, string host, int port)
        {
            try
            {
                c.Connect(host, port);
            }
            catch (Exception ex)
            {
                lock (this) if (client == c) client = null;
                Raise(SFSEvent.CONNECTION, "success", false, "errorMessage", ex.Message);
                return;
            }
            lock (this)
            {
                if (client != c) { c.Close(); return; }
                stream = c.GetStream();
            }
            Raise(SFSEvent.CONNECTION, "success", true, "errorMessage", null);
            try
            {
                BinaryReader r = new BinaryReader(stream);
                while (true)
                {
                    byte[] h = r.ReadBytes(4);
                    if (h.Length < 4) break;
                    // The payloads use this stub's own SFSObject encoding, not the SmartFox wire
                    // protocol.
                    Receive(SFSObject.NewFromBinaryData(new ByteArray(r.ReadBytes(h[0] << 24 | h[1] << 16 | h[2] << 8 | h[3]))));
                }
            }
            catch (Exception) { }
            Lost(c, "unknown");
        }

        void Lost(TcpClient c, string reason)
        {
            lock (this)
            {
                if (c == null || client != c) return;
                client = null;
                stream = null;
            }
            c.Close();
            lock (RoomManager.rooms) RoomManager.rooms.Clear();
            Raise(SFSEvent.CONNECTION_LOST, "reason", reason);
        }

        // A server frame is {e: event name, ...}; users come as {id, name}, rooms as their id.
        void Receive(SFSObject o)
        {
            string e = o.GetUtfString("e");
            Room room = FindRoom(o.GetInt("room"));
            // Only the events listed below are decoded, and frames with any other name raise
            // nothing, whereas SmartFox also raises events such as public messages and variable
            // updates.
            switch (e)
            {
                case SFSEvent.LOGIN:
                    me = ToUser(o.GetSFSObject("user"));
                    Raise(e, "user", me, "data", o.GetSFSObject("data"), "zone", o.GetUtfString("zone"));
                    break;
                case SFSEvent.LOGIN_ERROR:
                case SFSEvent.ROOM_JOIN_ERROR:
                    Raise(e, "errorMessage", o.GetUtfString("errorMessage"));
                    break;
                case SFSEvent.ROOM_JOIN:
                    room = new Room { Id = o.GetInt("room"), Name = o.GetUtfString("roomName") };
                    lock (RoomManager.rooms) RoomManager.rooms.Add(room);
                    Raise(e, "room", room);
                    break;
                case SFSEvent.USER_ENTER_ROOM:
                    Raise(e, "user", ToUser(o.GetSFSObject("user")), "room", room);
                    break;
                case SFSEvent.USER_EXIT_ROOM:
                    User u = ToUser(o.GetSFSObject("user"));
                    if (me != null && u.Id == me.Id)
                        lock (RoomManager.rooms) RoomManager.rooms.Remove(room);
                    Raise(e, "user", u, "room", room);
                    break;
                case SFSEvent.EXTENSION_RESPONSE:
                    Raise(e, "cmd", o.GetUtfString("cmd"), "params", o.GetSFSObject("params"), "room", room);
                    break;
                case SFSEvent.INVITATION:
                    // Only Id and Params are filled in, whereas a SmartFox invitation also carries
                    // the inviter, the invitee and the seconds allowed for an answer.
                    Inv.Invitation inv = new Inv.Invitation { Id = o.GetInt("id"), Params = o.GetSFSObject("params") };
                    Raise(e, "invitation", inv);
                    break;
                case SFSEvent.INVITATION_REPLY:
                    Raise(e, "invitee", ToUser(o.GetSFSObject("user")), "reply", (Inv.InvitationReply)o.GetInt("reply"), "data", o.GetSFSObject("params"));
                    break;
            }
        }

        static User ToUser(ISFSObject o)
        {
            return new SFSUser(o.GetInt("id"), o.GetUtfString("name"));
        }

        Room FindRoom(int id)
        {
            lock (RoomManager.rooms) return RoomManager.rooms.Find(r => r.Id == id);
        }

        void Raise(string type, params object[] kv)
        {
            Hashtable p = new Hashtable();
            for (int i = 0; i < kv.Length; i += 2)
                p[kv[i]] = kv[i + 1];
            BaseEvent e = new SFSEvent(type, p);
            if (!ThreadSafeMode)
                Dispatch(e);
            else
                lock (queue) queue.Enqueue(e);
        }

        void Dispatch(BaseEvent e)
        {
            EventListenerDelegate d;
            lock (listeners) listeners.TryGetValue(e.Type, out d);
            if (d != null) d(e);
        }
    }
}
