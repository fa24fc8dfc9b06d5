// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.SFSUser: a user's id and name.
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public class SFSUser : User
    {
        public SFSUser(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }

        // No request of the game sets user variables, so a user holds none.
        public UserVariable GetVariable(string name)
        {
            return null;
        }
    }
}
