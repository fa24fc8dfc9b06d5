// Stand-in for SmartFoxServer 2X's Sfs2X.Util.ConfigData: where to connect.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host = "127.0.0.1";
        public int Port = 9933;
        public string Zone;
    }
}
