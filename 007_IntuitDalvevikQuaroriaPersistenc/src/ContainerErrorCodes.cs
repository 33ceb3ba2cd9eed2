namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Why reading or writing a tax file container failed; carried by PersistenceException.
    /// </summary>
    public enum ContainerErrorCodes
    {
        None,
        DirectoryNotFound,
        DiskCorruptionWhileSave,
        DiskFull,
        FileNotFound,
        FormSetContainerLoadFailed,
        FormSetContainerLoadFailedCorrupt,
        FormSetContainerLoadFailedOldVersion,
        FormSetContainerLoadFailedAccessRights,
        GenericFileIOException,
        IOExceptionWhileSave,
        InvalidContainerFile,
        InvalidTaxContainerFile,
        InvalidXSD,
        ReadOnlyFile,
        ReadOnlyFileOpen
    }
}
