// Stand-in for SmartFoxServer 2X's Sfs2X.Requests.Game.InvitationReplyRequest.
using Sfs2X.Entities.Invitation;

namespace Sfs2X.Requests.Game
{
    public class InvitationReplyRequest : BaseRequest
    {
        /// <summary>
        /// Only the two-argument form exists here; SmartFox also has an overload that takes reply
        /// parameters.
        /// </summary>
        public InvitationReplyRequest(Invitation invitation, InvitationReply invitationReply) : base("invreply")
        {
            Message.PutInt("id", invitation.Id);
            Message.PutInt("reply", (int)invitationReply);
        }
    }
}
