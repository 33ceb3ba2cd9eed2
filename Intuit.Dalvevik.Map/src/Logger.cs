using System;
using System.IO;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// The application's log: one line a call, appended to a file in the temp folder.
    /// </summary>
    public class Logger
    {
        private static readonly Logger sInstance = new Logger();
        private readonly object syncObj = new object();

        private Logger()
        {
            LogFilePath = Path.Combine(Path.GetTempPath(), "Intuit.Dalvevik.log");
        }

        public static Logger Instance()
        {
            return sInstance;
        }

        /// <summary>
        /// The file the lines go to.
        /// </summary>
        public string LogFilePath { get; set; }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        private void Write(string level, string message)
        {
            lock (syncObj)
            {
                try
                {
                    File.AppendAllText(LogFilePath, DateTime.Now.ToString("o") + " " + level + " " + message + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
