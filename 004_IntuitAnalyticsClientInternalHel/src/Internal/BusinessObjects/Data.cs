namespace Intuit.Analytics.Client.Internal.BusinessObjects
{
    /// <summary>
    /// The events of one session.
    /// </summary>
    internal class Data
    {
        public SessionInternal session { get; set; }

        public Event[] events { get; set; }
    }
}
