namespace Intuit.Analytics.Client.Internal.BusinessObjects
{
    /// <summary>
    /// The JSON to upload and the ids of the events it carries.
    /// </summary>
    internal class PayloadAndEvent
    {
        public string payload { get; set; }

        public int[] eventIds { get; set; }
    }
}
