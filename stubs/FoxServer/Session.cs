// Stand-in for a session of the game's SmartFoxServer 2X server: one client connection, frames of SFSObject binary with a 4-byte length.
using System;
using System.IO;
using System.Net.Sockets;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace FoxServer
{
    public class Session
    {
        public TcpClient Client;
        public int Id;
        public Account Acc;
        public int Button = -1;
        NetworkStream stream;
        BinaryReader reader;

        public Session(TcpClient client)
        {
            Client = client;
            stream = client.GetStream();
            reader = new BinaryReader(stream);
        }

        public SFSObject Read()
        {
            byte[] h = reader.ReadBytes(4);
            if (h.Length < 4) return null;
            return SFSObject.NewFromBinaryData(new ByteArray(reader.ReadBytes(h[0] << 24 | h[1] << 16 | h[2] << 8 | h[3])));
        }

        public void Send(SFSObject o)
        {
            byte[] b = o.ToBinary().Bytes;
            lock (this)
            {
                try
                {
                    stream.Write(new byte[] { (byte)(b.Length >> 24), (byte)(b.Length >> 16), (byte)(b.Length >> 8), (byte)b.Length }, 0, 4);
                    stream.Write(b, 0, b.Length);
                }
                catch (Exception) { }
            }
        }

        // The user as the client sees it: SmartFox's user name is the login.
        public SFSObject User()
        {
            SFSObject o = new SFSObject();
            o.PutInt("id", Id);
            o.PutUtfString("name", Acc.Login);
            return o;
        }
    }
}
