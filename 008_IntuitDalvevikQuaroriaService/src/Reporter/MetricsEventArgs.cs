using System;

namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    /// <summary>
    /// This is an event argument class that holds an instance of the 'MetricsEventContext'
    /// class and caries it to the registered event handlers.
    /// </summary>
    /// <remarks>Implements: wi99665</remarks>
    public class MetricsEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The 'MetricsEventContext' object.</param>
        public MetricsEventArgs(MetricsEventContext context)
        {
            // Context can be replaced later through the public setter, so handlers may see a
            // different object than was passed in.
            Context = context;
        }

        /// <summary>
        /// Gets or sets the 'MetricsEventContext' object.
        /// </summary>
        public MetricsEventContext Context { get; set; }
    }
}
