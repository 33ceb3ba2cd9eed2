using System;
using System.Collections.Generic;
using System.Threading;

namespace Intuit.Dalvevik.Map.Mediator
{
    /// <summary>
    /// Handlers kept per key, in order of subscription, for the in-process mediators.
    /// </summary>
    public abstract class LocalMediator<THandler> where THandler : class
    {
        private readonly Dictionary<string, List<THandler>> myHandlers = new Dictionary<string, List<THandler>>();

        public void Subscribe(string key, THandler handler)
        {
            if (key == null) throw new ArgumentNullException("key");
            if (handler == null) throw new ArgumentNullException("handler");
            lock (myHandlers)
            {
                List<THandler> list;
                if (!myHandlers.TryGetValue(key, out list))
                {
                    myHandlers[key] = list = new List<THandler>();
                }
                list.Add(handler);
            }
        }

        /// <summary>
        /// Removes one subscription of the handler (delegates compare by target and method).
        /// </summary>
        public void Unsubscribe(string key, THandler handler)
        {
            if (key == null || handler == null) return;
            lock (myHandlers)
            {
                List<THandler> list;
                if (myHandlers.TryGetValue(key, out list))
                {
                    list.Remove(handler);
                }
            }
        }

        /// <summary>
        /// A copy of the key's handlers, so handlers may subscribe or unsubscribe while called.
        /// </summary>
        protected THandler[] HandlersOf(string key)
        {
            lock (myHandlers)
            {
                List<THandler> list;
                return key != null && myHandlers.TryGetValue(key, out list) ? list.ToArray() : new THandler[0];
            }
        }

        /// <summary>
        /// Runs the work after the caller returns: on the caller's synchronization context
        /// (a UI thread's queue) when it has one, else on a thread-pool thread.
        /// </summary>
        protected static void RunLater(Action work)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Action guarded = () =>
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Mediator: asynchronous publish failed", e);
                }
            };
            if (context != null)
            {
                context.Post(state => guarded(), null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(state => guarded());
            }
        }
    }

    /// <summary>
    /// The in-process command mediator.
    /// </summary>
    public class LocalCommandMediator : LocalMediator<Func<object, EventArgs, object>>, ICommandMediator
    {
        public object Publish(string key, object sender, EventArgs args)
        {
            object answer = null;
            foreach (Func<object, EventArgs, object> handler in HandlersOf(key))
            {
                object result = handler(sender, args);
                if (result != null)
                {
                    answer = result;
                }
            }
            return answer;
        }

        public void AsyncPublish(string key, object sender, EventArgs args, Action<object> callback)
        {
            RunLater(() =>
            {
                object answer = Publish(key, sender, args);
                if (callback != null)
                {
                    callback(answer);
                }
            });
        }
    }

    /// <summary>
    /// The in-process event mediator.
    /// </summary>
    public class LocalEventMediator : LocalMediator<EventHandler>, IEventMediator
    {
        public void Publish(string key, object sender, EventArgs args)
        {
            foreach (EventHandler handler in HandlersOf(key))
            {
                handler(sender, args);
            }
        }

        public void AsyncPublish(string key, object sender, EventArgs args, Action callback = null)
        {
            RunLater(() =>
            {
                Publish(key, sender, args);
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
}
