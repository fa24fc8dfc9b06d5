// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Variables.RoomVariable.
namespace Sfs2X.Entities.Variables
{
    public interface RoomVariable : UserVariable
    {
    }
}
