// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Data.ISFSObject.
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool GetBool(string key);
        int GetInt(string key);
        string GetUtfString(string key);
        ByteArray GetByteArray(string key);
        string[] GetUtfStringArray(string key);
        ISFSArray GetSFSArray(string key);
        ISFSObject GetSFSObject(string key);
        object GetClass(string key);
        void PutBool(string key, bool val);
        void PutInt(string key, int val);
        void PutUtfString(string key, string val);
        void PutByteArray(string key, ByteArray val);
        void PutUtfStringArray(string key, string[] val);
        void PutSFSArray(string key, ISFSArray val);
        void PutSFSObject(string key, ISFSObject val);
        ByteArray ToBinary();
    }
}
