/*
 * Logging contract with six severity methods, each accepting any object as its message.
 */
namespace Intuit.Dalvevik.ServiceBusWindows.Logging
{
    public interface ILogger
    {
        void Debug(object message);
        void Error(object message);
        void Fatal(object message);
        void Info(object message);
        void Trace(object message);
        void Warn(object message);
    }
}
