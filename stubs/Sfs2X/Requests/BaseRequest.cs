// Stand-in for SmartFoxServer 2X's Sfs2X.Requests.BaseRequest: a request is one frame to the server, {c: kind, ...}.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public abstract class BaseRequest
    {
        internal SFSObject Message = new SFSObject();

        protected BaseRequest(string kind)
        {
            Message.PutUtfString("c", kind);
        }
    }
}
