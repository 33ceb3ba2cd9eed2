namespace Intuit.Analytics.Client.Internal.BusinessObjects
{
    /// <summary>
    /// One upload request: an application and its events grouped by session.
    /// </summary>
    internal class DataCaptureRequest
    {
        public string data_version { get; set; }

        public Application application { get; set; }

        public Data[] data { get; set; }
    }
}
