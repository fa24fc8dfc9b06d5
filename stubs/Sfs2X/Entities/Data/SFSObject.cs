// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Data.SFSObject: typed key/value data with a plain typed binary form of its own.
using System.Collections.Generic;
using System.IO;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public class SFSObject : ISFSObject
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        public bool ContainsKey(string key) { return data.ContainsKey(key); }

        T Get<T>(string key)
        {
            object v;
            return data.TryGetValue(key, out v) && v is T ? (T)v : default(T);
        }

        public bool GetBool(string key) { return Get<bool>(key); }
        public int GetInt(string key) { return Get<int>(key); }
        public string GetUtfString(string key) { return Get<string>(key); }
        public ByteArray GetByteArray(string key) { return Get<ByteArray>(key); }
        public string[] GetUtfStringArray(string key) { return Get<string[]>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
        /// <summary>
        /// Returns the stored value unchanged, whereas SmartFox's GetClass rebuilds an instance of
        /// a registered class from the stored data.
        /// </summary>
        public object GetClass(string key) { return Get<object>(key); }
        public void PutBool(string key, bool val) { data[key] = val; }
        public void PutInt(string key, int val) { data[key] = val; }
        public void PutUtfString(string key, string val) { data[key] = val; }
        public void PutByteArray(string key, ByteArray val) { data[key] = val; }
        public void PutUtfStringArray(string key, string[] val) { data[key] = val; }
        public void PutSFSArray(string key, ISFSArray val) { data[key] = val; }
        public void PutSFSObject(string key, ISFSObject val) { data[key] = val; }

        /// <summary>
        /// The bytes come from BinaryWriter and are not the SmartFox binary protocol, so only
        /// NewFromBinaryData in this stub can read them.
        /// </summary>
        public ByteArray ToBinary()
        {
            MemoryStream ms = new MemoryStream();
            Write(new BinaryWriter(ms));
            return new ByteArray(ms.ToArray());
        }

        public static SFSObject NewFromBinaryData(ByteArray ba)
        {
            return Read(new BinaryReader(new MemoryStream(ba.Bytes)));
        }

        void Write(BinaryWriter w)
        {
            w.Write(data.Count);
            foreach (KeyValuePair<string, object> kv in data)
            {
                w.Write(kv.Key);
                WriteValue(w, kv.Value);
            }
        }

        static SFSObject Read(BinaryReader r)
        {
            SFSObject o = new SFSObject();
            for (int n = r.ReadInt32(); n > 0; n--)
                o.data[r.ReadString()] = ReadValue(r);
            return o;
        }

        // One type byte, then the value: 0 null, 1 bool, 4 int, 8 string, 10 bytes, 16 string array, 17 array, 18 object.
        internal static void WriteValue(BinaryWriter w, object v)
        {
            // No other types are encoded here: any other value falls through to the final
            // SFSObject cast and throws, whereas SmartFox also encodes long, double and byte
            // values.
            if (v == null) w.Write((byte)0);
            else if (v is bool) { w.Write((byte)1); w.Write((bool)v); }
            else if (v is int) { w.Write((byte)4); w.Write((int)v); }
            else if (v is string) { w.Write((byte)8); w.Write((string)v); }
            else if (v is ByteArray) { w.Write((byte)10); w.Write(((ByteArray)v).Length); w.Write(((ByteArray)v).Bytes); }
            else if (v is string[])
            {
                w.Write((byte)16);
                w.Write(((string[])v).Length);
                foreach (string s in (string[])v) w.Write(s ?? string.Empty);
            }
            else if (v is SFSArray) { w.Write((byte)17); ((SFSArray)v).Write(w); }
            else { w.Write((byte)18); ((SFSObject)v).Write(w); }
        }

        internal static object ReadValue(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 1: return r.ReadBoolean();
                case 4: return r.ReadInt32();
                case 8: return r.ReadString();
                case 10: return new ByteArray(r.ReadBytes(r.ReadInt32()));
                case 16:
                    string[] a = new string[r.ReadInt32()];
                    for (int i = 0; i < a.Length; i++) a[i] = r.ReadString();
                    return a;
                case 17: return SFSArray.Read(r);
                case 18: return Read(r);
                default: return null;
            }
        }
    }
}
