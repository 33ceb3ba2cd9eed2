using System;

namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    /// The logger that the application hands to the analytics client.
    /// </summary>
    internal interface ILog
    {
        void Info(string message);

        void Debug(string message);

        void Error(string message);

        void Error(string message, Exception exception);
    }
}
