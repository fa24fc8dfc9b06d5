// Stand-in for SmartFoxServer 2X's Sfs2X.Entities.Variables.UserVariable.
namespace Sfs2X.Entities.Variables
{
    /// <summary>
    /// Only these members; SmartFoxServer's interface also has other typed getters, such as
    /// GetBoolValue.
    /// </summary>
    public interface UserVariable
    {
        string Name { get; }
        object Value { get; }
        int GetIntValue();
        string GetStringValue();
    }
}
