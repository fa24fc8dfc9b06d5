// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Data.ISFSArray.
using System.Collections;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Far fewer getters than SmartFoxServer's ISFSArray.
    /// </summary>
    public interface ISFSArray : IEnumerable
    {
        int Size();
        bool GetBool(int index);
        int GetInt(int index);
        string GetUtfString(int index);
        ISFSArray GetSFSArray(int index);
    }
}
