/*
 * One analytics event: its name, timestamp text and a free-form attribute map of any values.
 */
namespace Intuit.Analytics.Client.Internal.BusinessObjects
{
    /// <summary>
    /// One analytics event.
    /// </summary>
    internal class Event
    {
        public string name { get; set; }

        public string timestamp { get; set; }

        public System.Collections.Generic.Dictionary<string, object> attributes { get; set; }
    }
}
