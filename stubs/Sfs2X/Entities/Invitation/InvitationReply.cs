// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Invitation.InvitationReply.
namespace Sfs2X.Entities.Invitation
{
    public enum InvitationReply { ACCEPT, REFUSE }
}
