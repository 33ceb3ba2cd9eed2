/*
 * Publish/subscribe hub that routes EventHandler callbacks by message key. Keys are compared as
 * the text of messageKey.ToString(), so an enum value and a string with its name share a channel.
 * Each key owns a LocalEventDispatcher that holds its chain of handlers. Publish calls the
 * handlers at once on the caller's thread, while AsyncPublish queues the same PublishImpl on the
 * WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation
{
    public class LocalEventBroadcaster : IEventBroadcaster
    {
        private Dictionary<string, LocalEventDispatcher> myEventMap = null;
        public void Subscribe(object messageKey, EventHandler eventHandler)
        {
            var key = messageKey.ToString();
            // The handler is removed first, so subscribing the same handler twice still leaves one
            // copy, which is called once per publish.
            Unsubscribe(key, eventHandler);
            if (!EventMap.ContainsKey(key))
            {
                EventMap[key] = new LocalEventDispatcher();
            }
            EventMap[key].delegateList += eventHandler;
        }

        public void Unsubscribe(object messageKey, EventHandler eventHandler)
        {
            var key = messageKey.ToString();
            if (!EventMap.ContainsKey(key))
            {
                return;
            }
            EventMap[key].delegateList -= eventHandler;
        }

        public void Publish(object messageKey, object sender, EventArgs args)
        {
            PublishImpl(messageKey, sender, args);
        }

        public void AsyncPublish(object messageKey, object sender, EventArgs args)
        {
            var app = Application.Current;
            // Without a running Application there is no dispatcher, so the event is dropped and no
            // handler is called.
            if (app == null)
            {
                return;
            }
            // SystemIdle is the lowest active dispatcher priority, so handlers run only after
            // pending input, layout and render work. The caller returns before any handler runs.
            app.Dispatcher.BeginInvoke((Action<object, object, EventArgs>)PublishImpl, DispatcherPriority.SystemIdle,
                                       new object[] { messageKey, sender, args });

        }

        public void PublishImpl(object messageKey, object sender, EventArgs args )
        {
            var key = messageKey.ToString();
            // Publishing to a key that nobody has subscribed to does nothing.
            if (!EventMap.ContainsKey(key))
            {
                return;
            }
            EventMap[key].Publish(sender, args);
        }

        Dictionary<string, LocalEventDispatcher> EventMap
        {
            get
            {
                if (myEventMap == null)
                {
                    myEventMap = new Dictionary<string, LocalEventDispatcher>();
                }
                return myEventMap;
            }
        }

        private class LocalEventDispatcher
        {
            static EventHandler dc;
            /// <summary>
            /// Starting with an empty delegate keeps the event non-null, so GetInvocationList still
            /// works after every real handler has been removed.
            /// </summary>
            public event EventHandler delegateList = new EventHandler(delegate { });

            public void Publish(object sender, EventArgs args)
            {
                Delegate[] delegates = delegateList.GetInvocationList();
                // Handlers run with the last subscribed first. After subscribing A and then B,
                // publishing calls B, then A, then the empty starting delegate.
                for (int i = delegates.GetLength(0) - 1; i >= 0; i--)
                {
                    // DynamicInvoke wraps an exception thrown by a handler in a
                    // TargetInvocationException. Rethrowing it stops the remaining handlers for
                    // this publish.
                    try
                    {
                        delegates[i].DynamicInvoke(new object[] { sender, args });
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }
    }
}
