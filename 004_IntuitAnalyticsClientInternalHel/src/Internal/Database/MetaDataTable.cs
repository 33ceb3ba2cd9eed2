using SQLite;

namespace Intuit.Analytics.Client.Internal.Database
{
    /// <summary>
    /// Name/value pairs about the store itself, such as the schema version.
    /// </summary>
    internal class MetaDataTable
    {
        [PrimaryKey]
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
