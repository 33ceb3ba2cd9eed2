using System;
using System.Collections.Generic;

namespace Intuit.Tax.Installers.Mediator
{
    /// <summary>
    /// Answers a command: the answer is what Publish returns.
    /// </summary>
    public delegate object CommandHandler(object sender, EventArgs args);

    /// <summary>
    /// Commands by name, each answered by the one handler subscribed to it.
    /// </summary>
    public interface ICommandMediator
    {
        void Subscribe(string command, CommandHandler handler);

        object Publish(string command, object sender, EventArgs args);
    }

    /// <summary>
    /// Events by name, delivered to every handler subscribed to them.
    /// </summary>
    public interface IEventMediator
    {
        void Subscribe(string eventName, EventHandler handler);

        void Publish(string eventName, object sender, EventArgs args);
    }

    /// <summary>
    /// In-process command mediator. A later Subscribe replaces the handler; a command nobody answers gives null.
    /// </summary>
    public class LocalCommandMediator : ICommandMediator
    {
        private Dictionary<string, CommandHandler> m_handlers = new Dictionary<string, CommandHandler>();

        public void Subscribe(string command, CommandHandler handler)
        {
            lock (m_handlers)
            {
                m_handlers[command] = handler;
            }
        }

        public object Publish(string command, object sender, EventArgs args)
        {
            CommandHandler handler;
            lock (m_handlers)
            {
                m_handlers.TryGetValue(command, out handler);
            }
            return handler == null ? null : handler(sender, args);
        }
    }

    /// <summary>
    /// In-process event mediator.
    /// </summary>
    public class LocalEventMediator : IEventMediator
    {
        private Dictionary<string, EventHandler> m_handlers = new Dictionary<string, EventHandler>();

        public void Subscribe(string eventName, EventHandler handler)
        {
            lock (m_handlers)
            {
                EventHandler existing;
                m_handlers.TryGetValue(eventName, out existing);
                m_handlers[eventName] = existing + handler;
            }
        }

        public void Publish(string eventName, object sender, EventArgs args)
        {
            EventHandler handler;
            lock (m_handlers)
            {
                m_handlers.TryGetValue(eventName, out handler);
            }
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
