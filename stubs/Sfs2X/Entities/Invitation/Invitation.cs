// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Invitation.Invitation: who invites and with what parameters.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Invitation
{
    public class Invitation
    {
        public int Id;
        public User Inviter;
        public ISFSObject Params;
    }
}
