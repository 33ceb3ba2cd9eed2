using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    /// <summary>
    /// The class aids to send metrics event data into CRFT.
    /// CRFT should be initialized with this calss' instance object.
    /// </summary>
    /// <remarks>Implements: wi99665</remarks>
    public class MetricsEventContext
    {
        /// <summary>
        /// Constant for Metrics Event Name.
        /// </summary>
        public const string MetricsEvent = "Intuit.Dalvevik.Map.MetricsEvent";

        /// <summary>
        /// Dictionary container to which the CRFT pulls values from.
        /// </summary>
        public IDictionary<string, string> EventDetails;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="eventName">Metrics event name</param>
        public MetricsEventContext(string eventName)
        {
            // Created eagerly so callers can add details straight away without a null check; the
            // field is public and can still be reassigned.
            EventDetails = new Dictionary<string, string>();
            EventName = eventName;
        }

        /// <summary>
        /// Gets or sets Event Name.
        /// </summary>
        public string EventName { get; set; }
    }
}
