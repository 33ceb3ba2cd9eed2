// Stands in for the bank identification number (BIN) look-up service: the BIN table is a local
// file "bins.txt" beside the application (one "bin=bank" a line), loaded on Start.
using System;
using System.Collections.Generic;
using System.IO;

namespace Intuit.Dalvevik.Quaroria.Service.BINLookup
{
    ///<summary>
    /// The BIN look-up service.
    ///</summary>
    public class BINLookupService
    {
        private static readonly BINLookupService myInstance = new BINLookupService();
        private readonly Dictionary<string, string> myBanks = new Dictionary<string, string>();

        ///<summary>Gets the service.</summary>
        public static BINLookupService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets the BIN table file.</summary>
        public string TableFile { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bins.txt");

        ///<summary>Loads the BIN table.</summary>
        public void Start()
        {
            myBanks.Clear();
            if (File.Exists(TableFile))
            {
                foreach (string line in File.ReadAllLines(TableFile))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        myBanks[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
        }
    }
}
