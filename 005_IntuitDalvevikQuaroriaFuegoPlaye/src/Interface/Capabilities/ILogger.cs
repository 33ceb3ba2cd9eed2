/*
 * Defines the verbosity levels and the logging contract used across the player. Each severity has
 * a message-only overload and one that attaches an exception. Each severity also has an
 * `Is...Enabled` flag, and `Level` can be read or set at run time.
 */
using System;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities
{
    /// <summary>
    /// Values rise with verbosity, from `Off` (0) through `Trace` (6) to `All` (7), so levels can
    /// be compared numerically.
    /// </summary>
    public enum LoggerLevel
	{
		Off = 0,
		Fatal = 1,
		Error = 2,
		Warn = 3,
		Info = 4,
		Debug = 5,
		Trace = 6,
		All = 7
	}
    /// <summary>
    /// ILogger
    /// </summary>
    public interface ILogger
    {
        void Debug(object message);
        void Debug(object message, Exception t);
        void Trace(object message);
        void Trace(object message, Exception t);
        void Error(object message);
        void Error(object message, Exception t);
        void Fatal(object message);
        void Fatal(object message, Exception t);
        void Info(object message);
        void Info(object message, Exception t);
        void Warn(object message);
        void Warn(object message, Exception t);
        /// <summary>
        /// Callers can test these flags before building a costly message.
        /// </summary>
        bool IsDebugEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsTraceEnabled { get; }
        bool IsWarnEnabled { get; }
        LoggerLevel Level { get; set; }
    }
}
