// Stand-in for SmartFoxServer 2X's Sfs2X.Logging namespace, which src imports without using a member.
namespace Sfs2X.Logging
{
    public enum LogLevel { }
}
