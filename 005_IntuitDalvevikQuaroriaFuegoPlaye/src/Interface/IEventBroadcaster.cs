using System;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    /// <summary>
    /// The event broadcaster interface provides a subscriber/publisher pattern delegate to allow for a broadcast model
    /// to public messaging between one or more subscribers and one or more publishers picking up an event message.
    /// </summary>
    public interface IEventBroadcaster
    {
        /// <summary>
        /// Subscribe to an event.
        /// </summary>
        /// <param name="messageKey"></param>
        /// <param name="eventHandler"></param>
        void Subscribe(object messageKey, EventHandler eventHandler);

        /// <summary>
        /// Unsubscribe an event.
        /// </summary>
        /// <param name="messageKey"></param>
        /// <param name="eventHandler"></param>
        void Unsubscribe(object messageKey, EventHandler eventHandler);

        /// <summary>
        /// Publish an event.
        /// </summary>
        /// <param name="messageKey"></param>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void Publish(object messageKey, object sender, EventArgs args);

        /// <summary>
        /// Publishes an event which runs asynchronously.
        /// </summary>
        /// <param name="messageKey"></param>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void AsyncPublish(object messageKey, object sender, EventArgs args);
    }
}
