namespace Intuit.Dalvevik.ServiceBusWindows.Exceptions
{
    using System;

    /// <summary>
    /// Provides information when an unknown failure occurs.
    /// </summary>
    public class UnknownFailureEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the error source.
        /// </summary>
        /// <value>The error source.</value>
        public string ErrorSource { get; set; }
    }
}
