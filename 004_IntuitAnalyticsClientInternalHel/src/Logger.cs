/*
 * Forwards log calls to an ILog that the application supplies through the write-only AppLogger
 * property. Until one is set, every call does nothing. A single lock serializes setting the logger
 * and every call made on it.
 */
using System;

namespace Intuit.Analytics.Client.Internal.Helper
{


    /// <summary>
    /// Thin wrapper that delegates the calls to the logger supplied by the application.
    /// 
    /// </summary>
    internal static class Logger
    {
        private static readonly object padlock = new object();
        private static ILog _logger = null;

        public static ILog AppLogger
        {
            set
            {
                lock (padlock)
                {
                    _logger = value;
                }
            }
        }

        public static void Info(string message)
        {
            // The null check is made before the lock, so the lock is only taken when a logger has
            // been set.
            if (_logger != null)
            {
                lock (padlock)
                {
                    _logger.Info(message);
                }
            }
        }

        public static void Debug(string message)
        {
            if (_logger != null)
            {
                lock (padlock)
                {
                    _logger.Debug(message);
                }
            }
        }

        public static void Error(Exception exception)
        {
            // Delegates with a null message, so only the exception reaches the application logger.
            Error(null, exception);
        }

        public static void Error(string message)
        {
            if (_logger != null)
            {
                lock (padlock)
                {
                    _logger.Error(message);
                }
            }
        }

        public static void Error(string message, Exception exception)
        {
            if (_logger != null)
            {
                lock (padlock)
                {
                    _logger.Error(message, exception);
                }
            }
        }

    }
}
