/*
 * Static front for logging: every call forwards to one shared ILogger, which is a DefaultLogger
 * until SetInstance replaces it. The instance is read and written under a lock, so a swap from
 * another thread is seen whole. The forwarded logging call itself then runs outside the lock.
 */
using System;

namespace Intuit.Dalvevik.ServiceBusWindows.Logging
{
    internal class Logger
    {
        private static object _syncObj = new Object();

        private static ILogger _iLoggerInstance = new DefaultLogger();

        private static ILogger LoggerInstance
        {
            get
            {
                lock (_syncObj)
                {
                    return _iLoggerInstance;
                }
            }
            set
            {
                lock (_syncObj)
                {
                    _iLoggerInstance = value;
                }
            }
        }

        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private Logger()
        { }

        internal static void SetInstance(ILogger loggerInstance)
        {
            // Rejecting null here means the forwarding methods below never call through a null
            // logger.
            if (loggerInstance == null)
            {
                throw new ArgumentNullException("loggerInstance", "null instance being set to logger");
            }

            LoggerInstance = loggerInstance;
        }

        internal static void Debug(object message)
        {
            LoggerInstance.Debug(message);
        }

        internal static void Error(object message)
        {
            LoggerInstance.Error(message);
        }

        internal static void Fatal(object message)
        {
            LoggerInstance.Fatal(message);
        }

        internal static void Info(object message)
        {
            LoggerInstance.Info(message);
        }

        internal static void Trace(object message)
        {
            LoggerInstance.Trace(message);
        }

        internal static void Warn(object message)
        {
            LoggerInstance.Warn(message);
        }
    }
}
