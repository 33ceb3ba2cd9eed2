namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    /// Limits of the local event queue and the data version of the payload.
    /// </summary>
    internal class Config
    {
        private static readonly Config sConfig = new Config();

        public static Config Instance()
        {
            return sConfig;
        }

        private Config()
        {
            DataVersion = "1.0";
            UploadLimit = 100;
            ExpireAfterSeconds = 7 * 24 * 60 * 60;
            MaxEventsStored = 1000;
        }

        public string DataVersion { get; set; }

        /// <summary>
        /// Most events in one payload.
        /// </summary>
        public int UploadLimit { get; set; }

        /// <summary>
        /// Age after which a queued event is purged; 0 or less keeps events of any age.
        /// </summary>
        public int ExpireAfterSeconds { get; set; }

        public int MaxEventsStored { get; set; }
    }
}
