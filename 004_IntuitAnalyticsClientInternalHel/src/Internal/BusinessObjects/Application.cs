namespace Intuit.Analytics.Client.Internal.BusinessObjects
{
    /// <summary>
    /// The application that raises the events.
    /// </summary>
    internal class Application
    {
        public string name { get; set; }

        public string version { get; set; }
    }
}
