// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Data.SFSArray: a typed list; its binary form is SFSObject's.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Sfs2X.Entities.Data
{
    public class SFSArray : ISFSArray
    {
        List<object> data = new List<object>();

        public int Size() { return data.Count; }
        public bool GetBool(int index) { return (bool)data[index]; }
        public int GetInt(int index) { return (int)data[index]; }
        public string GetUtfString(int index) { return (string)data[index]; }
        public ISFSArray GetSFSArray(int index) { return (ISFSArray)data[index]; }
        public void AddBool(bool val) { data.Add(val); }
        public void AddInt(int val) { data.Add(val); }
        public void AddUtfString(string val) { data.Add(val); }
        public void AddSFSArray(ISFSArray val) { data.Add(val); }
        public void AddSFSObject(ISFSObject val) { data.Add(val); }
        public IEnumerator GetEnumerator() { return data.GetEnumerator(); }

        /// <summary>
        /// Writes a count and tagged values in this stub's own layout, not the SmartFox binary
        /// protocol, so only this stub's Read can decode the bytes.
        /// </summary>
        internal void Write(BinaryWriter w)
        {
            w.Write(data.Count);
            foreach (object v in data)
                SFSObject.WriteValue(w, v);
        }

        internal static SFSArray Read(BinaryReader r)
        {
            SFSArray a = new SFSArray();
            for (int n = r.ReadInt32(); n > 0; n--)
                a.data.Add(SFSObject.ReadValue(r));
            return a;
        }
    }
}
