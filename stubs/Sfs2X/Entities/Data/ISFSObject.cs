// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Data.ISFSObject.
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Declares only a few of the members of SmartFox's ISFSObject, which also has further getters
    /// and putters such as PutInt and GetSFSObject.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool GetBool(string key);
        int GetInt(string key);
        string GetUtfString(string key);
        ByteArray GetByteArray(string key);
        string[] GetUtfStringArray(string key);
        void PutUtfString(string key, string val);
        void PutUtfStringArray(string key, string[] val);
    }
}
