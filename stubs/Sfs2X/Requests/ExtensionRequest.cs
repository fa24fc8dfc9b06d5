// Stand-in for SmartFoxServer 2X's Sfs2X.Requests.ExtensionRequest: a command of the zone's extension, optionally in a room.
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null) : base("ext")
        {
            Message.PutUtfString("cmd", extCmd);
            Message.PutSFSObject("params", parameters);
            Message.PutInt("room", room == null ? -1 : room.Id);
        }
    }
}
