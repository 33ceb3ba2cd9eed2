using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Intuit.Dalvevik.Map.Net
{
    /// <summary>
    /// The machine's network identity.
    /// </summary>
    public static class Connectivity
    {
        /// <summary>
        /// The first IPv4 address of a working network interface other than loopback; an empty
        /// string when there is none.
        /// </summary>
        public static string GetIPAddress()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address.Address.ToString();
                    }
                }
            }
            return string.Empty;
        }
    }
}
