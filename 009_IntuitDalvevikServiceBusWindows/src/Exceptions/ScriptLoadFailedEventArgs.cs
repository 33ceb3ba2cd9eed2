namespace Intuit.Dalvevik.ServiceBusWindows.Exceptions
{
    using System;

    /// <summary>
    /// Provides information when loading of script fails.
    /// </summary>
    public class ScriptLoadFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the script error.
        /// </summary>
        /// <value>The script error.</value>
        public string ScriptError { get; set; }

        /// <summary>
        /// Gets or sets the error source.
        /// </summary>
        /// <value>The error source.</value>
        public string ErrorSource { get; set; }
    }
}
