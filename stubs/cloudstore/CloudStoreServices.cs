// Stands in for the cloud store, sync and data-store servers: a local folder plays the cloud, and
// a file's last backup is the time of its copy there.
using System;
using System.IO;

namespace Intuit.Dalvevik.Quaroria.Service.CloudStore
{
    ///<summary>
    /// The local folder that plays the cloud.
    ///</summary>
    internal static class LocalCloud
    {
        internal static string Folder = Path.Combine(Path.GetTempPath(), "Quaroria", "cloud");

        internal static string PathOf(string fileName)
        {
            Directory.CreateDirectory(Folder);
            return Path.Combine(Folder, Path.GetFileName(fileName));
        }
    }

    ///<summary>
    /// The cloud store.
    ///</summary>
    public class CloudStoreService : ICloudStoreService
    {
        ///<summary>Gets or sets a value indicating whether backup is on (off until the user turns it on).</summary>
        public bool BackupEnabled { get; set; }

        ///<summary>Tells whether backup is on.</summary>
        public bool IsBackupToCloudEnabled()
        {
            return BackupEnabled;
        }

        ///<summary>Gives the time of the file's cloud copy.</summary>
        public DateTime GetLastBackupDateTime(string fileName)
        {
            string copy = LocalCloud.PathOf(fileName);
            return File.Exists(copy) ? File.GetLastWriteTime(copy) : DateTime.MinValue;
        }
    }

    ///<summary>
    /// The sync service.
    ///</summary>
    public class TaxReturnSyncService : ITaxReturnSync
    {
    }

    ///<summary>
    /// The data store.
    ///</summary>
    public class TaxReturnDataStoreService : ITaxReturnDataStore
    {
    }

    ///<summary>
    /// Keeps the data-store fields of the open return for the signed-in user.
    ///</summary>
    public class TaxReturnDataStoreCFPFieldPersistenceService
    {
        private static readonly TaxReturnDataStoreCFPFieldPersistenceService myInstance = new TaxReturnDataStoreCFPFieldPersistenceService();

        ///<summary>Gets the service.</summary>
        public static TaxReturnDataStoreCFPFieldPersistenceService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Sets the service up for the open return; no field is kept without a server.</summary>
        public void Initialize()
        {
        }
    }
}
