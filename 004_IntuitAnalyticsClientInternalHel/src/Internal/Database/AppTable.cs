using SQLite;

namespace Intuit.Analytics.Client.Internal.Database
{
    /// <summary>
    /// One row per distinct application JSON. Rows are equal when their AppId is, so that the
    /// events of one application are grouped under one key.
    /// </summary>
    internal class AppTable
    {
        [PrimaryKey, AutoIncrement]
        public int AppId { get; set; }

        public string JSONData { get; set; }

        public override bool Equals(object obj)
        {
            AppTable other = obj as AppTable;
            return other != null && other.AppId == AppId;
        }

        public override int GetHashCode()
        {
            return AppId;
        }
    }
}
