// Stands in for the device id service: derives the id of this device from the machine and user names.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Intuit.Dalvevik.Quaroria.Service.DeviceId
{
    ///<summary>
    /// Makes the id of this device: a hash of the machine and user names, the same on every call.
    ///</summary>
    public static class DeviceIdGenerator
    {
        ///<summary>
        /// Generates the device id (32 hex digits).
        ///</summary>
        public static string GenerateDeviceId()
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }

                return sb.ToString();
            }
        }
    }
}
