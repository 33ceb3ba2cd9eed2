using System;
using System.IO;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// Builds the service exceptions the tax data model services throw.
    ///</summary>
    internal static class TaxDataModelErrors
    {
        private const int DiskFullHResult = unchecked((int)0x80070070);
        private const int HandleDiskFullHResult = unchecked((int)0x80070027);

        ///<summary>A service exception carrying the code (also as its legacy code).</summary>
        internal static ServiceOperationException Create(ExceptonCodes code, string message, Exception inner)
        {
            return new ServiceOperationException(message, (int)code, (int)code, inner);
        }

        ///<summary>Tells whether an I/O error means the disk is full.</summary>
        internal static bool IsDiskFull(IOException e)
        {
            return e.HResult == DiskFullHResult || e.HResult == HandleDiskFullHResult;
        }
    }
}
