// Stand-in for SmartFoxServer 2X's Sfs2X.Core.BaseEvent: an event type and its parameters.
using System.Collections;

namespace Sfs2X.Core
{
    public class BaseEvent
    {
        public string Type;
        public IDictionary Params;

        public BaseEvent(string type, IDictionary args)
        {
            Type = type;
            Params = args;
        }
    }
}
