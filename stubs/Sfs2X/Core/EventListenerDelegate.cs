// Stand-in for SmartFoxServer 2X's Sfs2X.Core.EventListenerDelegate.
namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);
}
