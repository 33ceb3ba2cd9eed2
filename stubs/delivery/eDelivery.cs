// Stands in for the software-delivery (update) client and its servers: the installed components
// are read from a local "installed.txt" (one "name=version" a line) beside the application, and
// no update is ever fetched.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Quaroria.Service.Delivery
{
    ///<summary>
    /// The delivery client.
    ///</summary>
    public class eDelivery : IDeliveryService
    {
        private static readonly eDelivery myInstance = new eDelivery();

        ///<summary>Gets the client.</summary>
        public static eDelivery Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets the file the installed components are listed in.</summary>
        public string InstalledListFile { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "installed.txt");

        ///<summary>Gets the version of the installed tax forms ("TPS" in the list), empty when unknown.</summary>
        public string TpsVersionString
        {
            get
            {
                foreach (DeliveryServiceVersion v in GetInstalledList())
                {
                    if (string.Equals(v.Name, "TPS", StringComparison.OrdinalIgnoreCase))
                    {
                        return v.Version;
                    }
                }

                return string.Empty;
            }
        }

        ///<summary>Starts the client; it has no update to look for.</summary>
        public void Startup(IWin32Window owner)
        {
        }

        ///<summary>Reads the installed components.</summary>
        public DeliveryServiceVersionList GetInstalledList()
        {
            DeliveryServiceVersionList list = new DeliveryServiceVersionList();
            if (File.Exists(InstalledListFile))
            {
                foreach (string line in File.ReadAllLines(InstalledListFile))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        list.Add(new DeliveryServiceVersion { Name = line.Substring(0, eq).Trim(), Version = line.Substring(eq + 1).Trim() });
                    }
                }
            }

            return list;
        }

        ///<summary>Lists the loaded application assemblies and their versions.</summary>
        public DeliveryServiceVersionList GetInternalVersionDetails()
        {
            DeliveryServiceVersionList list = new DeliveryServiceVersionList();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName name = assembly.GetName();
                if (name.Name.StartsWith("Intuit.", StringComparison.Ordinal))
                {
                    list.Add(new DeliveryServiceVersion { Name = name.Name, Version = name.Version.ToString() });
                }
            }

            return list;
        }
    }
}
