/*
 * Logger that sends messages to System.Diagnostics.Trace, whose listeners decide where they end
 * up. Debug calls write nothing. The other levels write with Trace.Write, which adds no line break
 * between messages. Every Is...Enabled property returns true, and Level only stores the value it
 * is given; no method here reads it.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core
{
    public class DefaultLogger : ILogger
    {
        private LoggerLevel myLevel = LoggerLevel.Debug;

        public void Debug(object message)
        {
        }

        public void Debug(object message, Exception t)
        {
        }

        public void Trace(object message)
        {
            System.Diagnostics.Trace.Write(message);
        }

        public void Trace(object message, Exception t)
        {
            // The exception overloads write the exception with its Message as the Trace category,
            // so the message argument itself is not written.
            System.Diagnostics.Trace.Write(t, t.Message);
        }

        public void Error(object message)
        {
            System.Diagnostics.Trace.Write(message);
        }

        public void Error(object message, Exception t)
        {
            System.Diagnostics.Trace.Write(t, t.Message);
        }

        public void Fatal(object message)
        {
            System.Diagnostics.Trace.Write(message);
        }

        public void Fatal(object message, Exception t)
        {
            System.Diagnostics.Trace.Write(t, t.Message);
        }

        public void Info(object message)
        {
            System.Diagnostics.Trace.Write(message);
        }

        public void Info(object message, Exception t)
        {
            System.Diagnostics.Trace.Write(t, t.Message);
        }

        public void Warn(object message)
        {
            System.Diagnostics.Trace.Write(message);
        }

        public void Warn(object message, Exception t)
        {
            // Unlike the other exception overloads, this one writes only the message and not the
            // exception.
            System.Diagnostics.Trace.Write(message);
        }

        public bool IsDebugEnabled
        {
            get { return true; }
        }

        public bool IsErrorEnabled
        {
            get { return true; }
        }

        public bool IsFatalEnabled
        {
            get { return true; }
        }

        public bool IsInfoEnabled
        {
            get { return true; }
        }

        public bool IsTraceEnabled
        {
            get { return true; }
        }

        public bool IsWarnEnabled
        {
            get { return true; }
        }

        public LoggerLevel Level
        {
            get
            {
                return myLevel;
            }
            set
            {
                myLevel = value;
            }
        }
    }
}
