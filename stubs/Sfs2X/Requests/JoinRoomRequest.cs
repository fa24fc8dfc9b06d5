// Stand-in for SmartFoxServer 2X's Sfs2X.Requests.JoinRoomRequest (by room name).
namespace Sfs2X.Requests
{
    public class JoinRoomRequest : BaseRequest
    {
        public JoinRoomRequest(string name) : base("join")
        {
            Message.PutUtfString("name", name);
        }
    }
}
