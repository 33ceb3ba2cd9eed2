namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Win32 System error codes.
    /// </summary>
    class Win32SystemErrorCodesConstants
    {
        /// <summary>
        /// The specified disk drive is not ready for use (does not contain a disk, mounted, spun up, etc.)
        /// </summary>
        internal const int ERROR_NOT_READY = 21;
        
        /// <summary>
        /// File Structure is invalid.
        /// </summary>
        internal const int ERROR_FILE_INVALID = 1006;
        /// <summary>
        /// These are Win32 system error numbers and must keep these exact values to match what the
        /// operating system reports.
        /// </summary>
        internal const int ERROR_FILE_CORRUPT = 1392;
        internal const int ERROR_DISK_CORRUPT = 1393;
        
        /// <summary>
        /// Provided Network path is not accessible or Network Path not found.
        /// </summary>
        internal const int ERROR_BAD_NETPATH = 53;
        /// <summary>
        /// The network device is no longer available.
        /// </summary>
        internal const int ERROR_DEV_NOT_EXIST = 55;
        
        /// <summary>
        /// Hard Disk Full
        /// </summary>
        internal const int ERROR_HANDLE_DISK_FULL = 39;
        
        /// <summary>
        /// Diskette Full
        /// </summary>
        internal const int ERROR_DISK_FULL = 112;

        /// <summary>
        /// File is locked
        /// </summary>
        internal const int ERROR_SHARING_VIOLATION = 32;
        /// <summary>
        /// Part of the file is locked by another process.
        /// </summary>
        internal const int ERROR_LOCK_VIOLATION = 33;

        /// <summary>
        /// Rename Error
        /// </summary>
        internal const int ERROR_CANNOT_MAKE = 82;

    }
}
