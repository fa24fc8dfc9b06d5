// Stand-in for SmartFoxServer 2X's Sfs2X.Requests.InviteUsersRequest.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class InviteUsersRequest : BaseRequest
    {
        public InviteUsersRequest(List<object> invitedUsers, int secondsForAnswer, ISFSObject parameters) : base("invite")
        {
            SFSArray ids = new SFSArray();
            foreach (User u in invitedUsers)
                ids.AddInt(u.Id);
            Message.PutSFSArray("users", ids);
            Message.PutInt("secs", secondsForAnswer);
            Message.PutSFSObject("params", parameters);
        }
    }
}
