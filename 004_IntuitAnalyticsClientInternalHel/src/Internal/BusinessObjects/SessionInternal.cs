namespace Intuit.Analytics.Client.Internal.BusinessObjects
{
    /// <summary>
    /// A run of the application; its attributes include the system profile.
    /// </summary>
    internal class SessionInternal
    {
        public string id { get; set; }

        public System.Collections.Generic.Dictionary<string, object> attributes { get; set; }
    }
}
