// Stand-in for SmartFoxServer 2X's Sfs2X.Requests.LogoutRequest.
namespace Sfs2X.Requests
{
    public class LogoutRequest : BaseRequest
    {
        public LogoutRequest() : base("logout")
        {
        }
    }
}
