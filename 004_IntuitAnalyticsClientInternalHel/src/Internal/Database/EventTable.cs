using System;
using SQLite;

namespace Intuit.Analytics.Client.Internal.Database
{
    /// <summary>
    /// A queued event of an application and a session. Status is EventStatus.QUEUED until an
    /// upload fails, then the HTTP status text.
    /// </summary>
    internal class EventTable
    {
        [PrimaryKey, AutoIncrement]
        public int EventId { get; set; }

        [Indexed]
        public int AppId { get; set; }

        public int SessionId { get; set; }

        public string JSONData { get; set; }

        /// <summary>
        /// UTC time the event was queued.
        /// </summary>
        public DateTime CreatedTime { get; set; }

        public string Status { get; set; }
    }
}
