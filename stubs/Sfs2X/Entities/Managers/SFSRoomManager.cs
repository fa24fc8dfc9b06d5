// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Managers.SFSRoomManager: the rooms this client has joined.
using System.Collections.Generic;

namespace Sfs2X.Entities.Managers
{
    public class SFSRoomManager
    {
        internal List<Room> rooms = new List<Room>();

        public List<Room> GetJoinedRooms()
        {
            lock (rooms) return new List<Room>(rooms);
        }
    }
}
