using System;

namespace Intuit.Dalvevik.Quaroria.Service.CloudStore
{
    ///<summary>
    /// Backs tax files up to the cloud store.
    ///</summary>
    public interface ICloudStoreService
    {
        ///<summary>Tells whether backup to the cloud is on.</summary>
        bool IsBackupToCloudEnabled();

        ///<summary>Gives when a file was last backed up (DateTime.MinValue when never).</summary>
        DateTime GetLastBackupDateTime(string fileName);
    }

    ///<summary>
    /// Keeps returns in step with their cloud copies.
    ///</summary>
    public interface ITaxReturnSync
    {
    }

    ///<summary>
    /// Stores return data in the cloud data store.
    ///</summary>
    public interface ITaxReturnDataStore
    {
    }
}
