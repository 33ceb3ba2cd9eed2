/*
 * Appends each message to a log file in the user's temp folder as a line tagged with a timestamp
 * and level, opening and closing the file on every call. A lock serializes writers on one
 * instance, and any error while writing the file is swallowed, so the write itself never throws to
 * the caller.
 */
using System;
using System.IO;

namespace Intuit.Dalvevik.ServiceBusWindows.Logging
{
    internal class DefaultLogger : ILogger
    {
        private object syncObj = new object();

        private void Log(string level, string message)
        {
            lock (syncObj)
            {
                try
                {
                    // GetTempPath returns a path ending with a separator, so plain concatenation
                    // gives a valid file path.
                    string filePath = Path.GetTempPath() + "TurboTaxWin-ServiceBusLogs.log";
                    using (StreamWriter writer = new StreamWriter(filePath, true))
                    {
                        writer.WriteLine(DateTime.Now.ToString() + " : " + level + " : " + message);
                        writer.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void Debug(object message)
        {
            // ToString runs here, outside Log's try block, so a null message throws instead of
            // being swallowed.
            this.Log("DEBUG", message.ToString());
        }

        public void Error(object message)
        {
            this.Log("ERROR", message.ToString());
        }

        public void Fatal(object message)
        {
            this.Log("FATAL", message.ToString());
        }

        public void Info(object message)
        {
            this.Log("INFO", message.ToString());
        }

        public void Trace(object message)
        {
            this.Log("TRACE", message.ToString());
        }

        public void Warn(object message)
        {
            this.Log("WARN", message.ToString());
        }
    }
}
