// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.User.
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        UserVariable GetVariable(string name);
    }
}
