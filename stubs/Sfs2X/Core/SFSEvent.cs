// Stand-in for SmartFoxServer 2X's Sfs2X.Core.SFSEvent: the client's event names (also the wire names of the server's events).
using System.Collections;

namespace Sfs2X.Core
{
    /// <summary>
    /// Only the event names listed here exist in this stub; SmartFoxServer's SFSEvent defines many
    /// more, such as PUBLIC_MESSAGE.
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string ROOM_ADD = "roomAdd";
        public const string ROOM_CREATION_ERROR = "roomCreationError";
        public const string USER_ENTER_ROOM = "userEnterRoom";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string INVITATION = "invitation";
        public const string INVITATION_REPLY = "invitationReply";

        public SFSEvent(string type, IDictionary args) : base(type, args)
        {
        }
    }
}
