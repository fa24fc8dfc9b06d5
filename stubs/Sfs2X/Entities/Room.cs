// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Room.
namespace Sfs2X.Entities
{
    public class Room
    {
        public int Id;
        public string Name;
    }
}
