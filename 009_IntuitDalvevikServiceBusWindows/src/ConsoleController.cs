/*
 * Log methods that forward to the shared Logger: a plain string goes out at Trace, an object goes
 * out at Info via ToString, and the two-argument form logs at Info whatever level it is given.
 */
using Intuit.Dalvevik.ServiceBusWindows.Logging;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    public class ConsoleController
    {
        public void log(string message)
        {
            Logger.Trace(message);
        }

        public void log(object message)
        {
            // The dynamic ToString call binds at run time to the object's own override, and its
            // result is logged as a string.
            Logger.Info(((dynamic)message).ToString() as string);
        }

        public void log(string level, string message)
        {
            Logger.Info(message);
        }
    }
}
