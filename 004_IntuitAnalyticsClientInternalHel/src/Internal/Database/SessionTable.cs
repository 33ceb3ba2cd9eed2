using SQLite;

namespace Intuit.Analytics.Client.Internal.Database
{
    /// <summary>
    /// One row per distinct session JSON.
    /// </summary>
    internal class SessionTable
    {
        [PrimaryKey, AutoIncrement]
        public int SessionId { get; set; }

        public string JSONData { get; set; }
    }
}
