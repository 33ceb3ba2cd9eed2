using System.Collections.Generic;
using System.Diagnostics;

namespace Intuit.Dalvevik.Map.Logging
{
    /// <summary>
    /// Named timers for timing user-visible operations, in milliseconds.
    /// </summary>
    public static class PerformanceTracking
    {
        private static readonly Stopwatch sSession = Stopwatch.StartNew();
        private static readonly Dictionary<string, Stopwatch> sTimers = new Dictionary<string, Stopwatch>();

        /// <summary>
        /// Starts the timer of name from zero.
        /// </summary>
        public static void Start(string name)
        {
            lock (sTimers)
            {
                sTimers[name] = Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// Stops the timer of name and answers its time; -1 when it was not started.
        /// </summary>
        public static long Stop(string name)
        {
            lock (sTimers)
            {
                Stopwatch timer;
                if (!sTimers.TryGetValue(name, out timer))
                {
                    return -1L;
                }
                sTimers.Remove(name);
                return timer.ElapsedMilliseconds;
            }
        }

        /// <summary>
        /// The running time of the timer of name, or of the session when it was never started.
        /// </summary>
        public static long SessionElapsedTime(string name)
        {
            lock (sTimers)
            {
                Stopwatch timer;
                return sTimers.TryGetValue(name, out timer) ? timer.ElapsedMilliseconds : sSession.ElapsedMilliseconds;
            }
        }

        /// <summary>
        /// Starts the timer of name again from zero.
        /// </summary>
        public static void RestartTimer(string name)
        {
            Start(name);
        }
    }
}
