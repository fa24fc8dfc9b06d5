// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Invitation.Invitation: its id and parameters.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Invitation
{
    public class Invitation
    {
        public int Id;
        public ISFSObject Params;
    }
}
