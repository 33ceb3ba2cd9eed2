/*
 * Lazily created, process-wide access point for one LocalEventBroadcaster. Reset drops it, so the
 * next read of Instance builds a fresh one with no subscriptions.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation
{
    public class EventBroadcaster
    {
        static IEventBroadcaster myEventMediator = null;
        public static IEventBroadcaster Instance
        {
            get { return myEventMediator == null ? myEventMediator = new LocalEventBroadcaster() : myEventMediator;}
        }
        public static void Reset()
        {
            myEventMediator = null;
        }
    }
}
