// Stand-in for SmartFoxServer 2X's Sfs2X.Requests.LoginRequest.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters) : base("login")
        {
            Message.PutUtfString("user", userName);
            // The password is sent as given, unlike SmartFox, which hashes it together with the
            // session token.
            Message.PutUtfString("pass", password);
            Message.PutUtfString("zone", zoneName);
            Message.PutSFSObject("params", parameters);
        }
    }
}
