// Stands in for the QuickBooks desktop connector: a company file is read as text lines
// "CompanyName=...", "TaxForm=..."; GetCompanies lists the *.QBW files of the company folder.
// A sample company file ships in sample/ and is copied to QuickBooks/ beside the assemblies.
using System;
using System.Collections.Generic;
using System.IO;

namespace Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks
{
    ///<summary>
    /// The QuickBooks desktop connector.
    ///</summary>
    public class QBDesktopConnector : IQBConnector
    {
        ///<summary>Gets or sets the folder the company files are looked for in.</summary>
        public static string CompanyFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "QuickBooks");

        ///<summary>Gets the company of the open connection.</summary>
        public CompanyInfo CurrentCompanyInfo { get; private set; }

        ///<summary>Gets a value indicating whether a company file is open.</summary>
        public bool IsConnectionOpen
        {
            get { return CurrentCompanyInfo != null; }
        }

        ///<summary>QuickBooks counts as installed when its company folder exists.</summary>
        public QBConnectStatus CanConnect()
        {
            return Directory.Exists(CompanyFolder) ? QBConnectStatus.Installed : QBConnectStatus.NotInstalled;
        }

        ///<summary>Reads every company file of the folder.</summary>
        public IList<CompanyInfo> GetCompanies()
        {
            List<CompanyInfo> companies = new List<CompanyInfo>();
            if (Directory.Exists(CompanyFolder))
            {
                foreach (string file in Directory.GetFiles(CompanyFolder, "*.QBW"))
                {
                    CompanyInfo info = Read(file);
                    if (info != null)
                    {
                        companies.Add(info);
                    }
                }
            }

            return companies;
        }

        ///<summary>Opens a company file.</summary>
        public QBConnectStatus Connect(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return QBConnectStatus.FileNotFound;
            }

            CompanyInfo info = Read(fileName);
            if (info == null)
            {
                return QBConnectStatus.InvalidFile;
            }

            CurrentCompanyInfo = info;
            return QBConnectStatus.SUCCESS;
        }

        ///<summary>Closes the company file.</summary>
        public void Disconnect()
        {
            CurrentCompanyInfo = null;
        }

        private static CompanyInfo Read(string fileName)
        {
            FileInfo file = new FileInfo(fileName);
            CompanyInfo info = new CompanyInfo { FileName = file.Name, FileLocation = file.DirectoryName, FilePath = file.FullName, LastModifiedDate = file.LastWriteTime };
            foreach (string line in File.ReadAllLines(fileName))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }

                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                if (key == "CompanyName")
                {
                    info.CompanyName = value;
                }
                else if (key == "TaxForm")
                {
                    info.TaxForm = value;
                }
            }

            return string.IsNullOrEmpty(info.CompanyName) ? null : info;
        }
    }
}
