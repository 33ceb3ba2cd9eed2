/*
 * Appends one timestamped line per call to a log file and drops lines below Level. Every caller
 * shares the single instance built when the type loads. Each public writer funnels into Write,
 * which filters the line and then appends it under one lock, so lines from several threads do not
 * interleave.
 */
using System;
using System.IO;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// The severities of the log, lowest first.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Declaration order sets the comparisons in Write and the Is*Enabled checks, with Trace
        /// lowest.
        /// </summary>
        Trace,
        Debug,
        Info,
        Warn,
        Error
    }

    /// <summary>
    /// The application's log: one line a call, appended to a file in the temp folder. Lines below
    /// Level are dropped.
    /// </summary>
    public class Logger
    {
        private static readonly Logger sInstance = new Logger();
        private readonly object syncObj = new object();

        /// <summary>
        /// By default the log goes to the temp folder at level Info, so Trace and Debug are dropped
        /// until Level is lowered; both properties can be changed afterwards.
        /// </summary>
        private Logger()
        {
            LogFilePath = Path.Combine(Path.GetTempPath(), "Intuit.Dalvevik.log");
            Level = LogLevel.Info;
        }

        public static Logger Instance()
        {
            return sInstance;
        }

        /// <summary>
        /// The file the lines go to.
        /// </summary>
        public string LogFilePath { get; set; }

        /// <summary>
        /// The lowest severity written.
        /// </summary>
        public LogLevel Level { get; set; }

        public bool IsTraceEnabled()
        {
            return Level <= LogLevel.Trace;
        }

        public bool IsDebugEnabled()
        {
            return Level <= LogLevel.Debug;
        }

        public void Trace(string message)
        {
            Write(LogLevel.Trace, message);
        }

        public void Debug(string message)
        {
            Write(LogLevel.Debug, message);
        }

        public void Info(string message)
        {
            Write(LogLevel.Info, message);
        }

        public void Warn(string message)
        {
            Write(LogLevel.Warn, message);
        }

        public void Error(string message)
        {
            Write(LogLevel.Error, message);
        }

        public void Error(Exception exception)
        {
            Write(LogLevel.Error, Convert.ToString(exception));
        }

        public void Error(string message, Exception exception)
        {
            Write(LogLevel.Error, message + " " + exception);
        }

        private void Write(LogLevel level, string message)
        {
            // With Level at Info, a Debug call finds Debug < Info and returns without touching the
            // file.
            if (level < Level)
            {
                return;
            }
            lock (syncObj)
            {
                try
                {
                    // Each line is a round-trip ("o") local timestamp, the upper-case level and
                    // the message. An IOException loses the line instead of reaching the caller,
                    // but other exceptions, such as UnauthorizedAccessException, still propagate.
                    File.AppendAllText(LogFilePath, DateTime.Now.ToString("o") + " " + level.ToString().ToUpperInvariant() + " " + message + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
