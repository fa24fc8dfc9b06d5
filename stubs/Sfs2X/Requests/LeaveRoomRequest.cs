// Stand-in for SmartFoxServer 2X's Sfs2X.Requests.LeaveRoomRequest; without a room the last joined one is left.
using Sfs2X.Entities;

namespace Sfs2X.Requests
{
    public class LeaveRoomRequest : BaseRequest
    {
        public LeaveRoomRequest(Room room = null) : base("leave")
        {
            Message.PutInt("room", room == null ? -1 : room.Id);
        }
    }
}
