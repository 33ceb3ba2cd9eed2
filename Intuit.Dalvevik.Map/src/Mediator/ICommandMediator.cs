using System;

namespace Intuit.Dalvevik.Map.Mediator
{
    /// <summary>
    /// Routes a command, named by a key, to the handlers subscribed to that key and hands back
    /// their answer.
    /// </summary>
    public interface ICommandMediator
    {
        /// <summary>
        /// Calls every handler of the key in order of subscription and answers the last non-null
        /// answer; null when no handler is subscribed or none answers.
        /// </summary>
        object Publish(string key, object sender, EventArgs args);

        /// <summary>
        /// Publishes later, away from the caller's call; the answer goes to callback (may be null).
        /// </summary>
        void AsyncPublish(string key, object sender, EventArgs args, Action<object> callback);

        void Subscribe(string key, Func<object, EventArgs, object> handler);

        void Unsubscribe(string key, Func<object, EventArgs, object> handler);
    }

    /// <summary>
    /// Broadcasts an event, named by a key, to every handler subscribed to that key.
    /// </summary>
    public interface IEventMediator
    {
        void Publish(string key, object sender, EventArgs args);

        /// <summary>
        /// Publishes later, away from the caller's call, then calls callback (may be null).
        /// </summary>
        void AsyncPublish(string key, object sender, EventArgs args, Action callback = null);

        void Subscribe(string key, EventHandler handler);

        void Unsubscribe(string key, EventHandler handler);
    }
}
