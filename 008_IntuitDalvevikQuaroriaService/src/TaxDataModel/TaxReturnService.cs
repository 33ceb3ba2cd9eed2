using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// The returns the user has: the list of returns saved or opened, and the prior-year returns
    /// that can be transferred.
    ///</summary>
    public interface ITaxReturnService
    {
        ///<summary>Gets the prior-year business returns found.</summary>
        IList<ReturnInfo> TransferableBizReturns { get; }

        ///<summary>Gives the format new files are written in.</summary>
        TaxFileFormat GetLatestTaxFileFormat();

        ///<summary>Stops a scan for prior-year returns.</summary>
        void EndScanForTransferableReturns();
    }

    ///<summary>
    /// The tax return service: the list of returns is kept in an XML file
    /// (returns/return[@file,@template,@used]).
    ///</summary>
    public class TaxReturnService : ITaxReturnService
    {
        ///<summary>Extension of prior-year return files.</summary>
        public const string PriorYearExtension = ".tax2014";

        private static readonly string[] BusinessReturnTypes = { "1065", "1120", "1120S", "1041" };
        private static readonly TaxReturnService myInstance = new TaxReturnService();
        private readonly object myLock = new object();
        private volatile bool myScanCancelled;

        ///<summary>Gets the service.</summary>
        public static TaxReturnService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets the file the list of returns is kept in.</summary>
        public string ReturnsListFile { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quaroria", "returns.xml");

        ///<summary>Gets the folders searched for prior-year returns.</summary>
        public IList<string> PriorYearFolders { get; } = new List<string> { Environment.GetFolderPath(Environment.SpecialFolder.Personal) };

        public TaxFileFormat GetLatestTaxFileFormat()
        {
            return TaxFileFormat.TaxCsv;
        }

        ///<summary>Puts a return at the top of the list (most recently used).</summary>
        public void AddReturn(string fileName, string templateId)
        {
            lock (myLock)
            {
                XElement list = Load();
                list.Elements("return").Where(r => string.Equals((string)r.Attribute("file"), fileName, StringComparison.OrdinalIgnoreCase)).Remove();
                list.Add(new XElement("return", new XAttribute("file", fileName), new XAttribute("template", templateId ?? string.Empty), new XAttribute("used", DateTime.Now.Ticks)));
                Save(list);
            }
        }

        ///<summary>Drops a return from the list.</summary>
        public void DeleteReturn(string fileName, string templateId)
        {
            lock (myLock)
            {
                XElement list = Load();
                list.Elements("return").Where(r => string.Equals((string)r.Attribute("file"), fileName, StringComparison.OrdinalIgnoreCase)).Remove();
                Save(list);
            }
        }

        ///<summary>Gets the returns of the list whose files still exist, most recently used first.</summary>
        public IList<ReturnInfo> ExistingReturns
        {
            get
            {
                lock (myLock)
                {
                    return Load().Elements("return")
                        .OrderByDescending(r => (long)r.Attribute("used"))
                        .Where(r => File.Exists((string)r.Attribute("file")))
                        .Select(r => new ReturnInfo((string)r.Attribute("file"), ReturnInfo.StatusNotPrintedOrEfiled, (string)r.Attribute("template")))
                        .ToList();
                }
            }
        }

        ///<summary>Searches the prior-year folders for prior-year returns.</summary>
        public IList<ReturnInfo> TransferableReturns
        {
            get
            {
                myScanCancelled = false;
                List<ReturnInfo> found = new List<ReturnInfo>();
                foreach (string folder in PriorYearFolders.Where(Directory.Exists))
                {
                    foreach (string file in PriorYearFiles(folder))
                    {
                        if (myScanCancelled)
                        {
                            return found;
                        }

                        string templateId = null;
                        try
                        {
                            templateId = TaxPersistence.TaxContainerPersistenceService.Instance.ReadTemplateId(file);
                        }
                        catch (Persistence.PersistenceException)
                        {
                        }

                        found.Add(new ReturnInfo(file, ReturnInfo.StatusUnknown, templateId));
                    }
                }

                return found;
            }
        }

        public IList<ReturnInfo> TransferableBizReturns
        {
            get
            {
                return TransferableReturns.Where(r => r.TemplateId != null && BusinessReturnTypes.Any(t => r.TemplateId.EndsWith(t, StringComparison.Ordinal))).ToList();
            }
        }

        ///<summary>Searches for prior-year returns in the background; the handler gets each one found, then null.</summary>
        public void BeginScanForTransferableReturns(Action<ReturnInfo> handler)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                foreach (ReturnInfo info in TransferableReturns)
                {
                    handler(info);
                }

                handler(null);
            });
        }

        public void EndScanForTransferableReturns()
        {
            myScanCancelled = true;
        }

        ///<summary>The prior-year files in a folder and its subfolders; a folder that cannot be read is skipped.</summary>
        private static IEnumerable<string> PriorYearFiles(string folder)
        {
            try
            {
                return Directory.GetFiles(folder, "*" + PriorYearExtension).Concat(Directory.GetDirectories(folder).SelectMany(PriorYearFiles));
            }
            catch (UnauthorizedAccessException)
            {
                return Enumerable.Empty<string>();
            }
        }

        private XElement Load()
        {
            return File.Exists(ReturnsListFile) ? XDocument.Load(ReturnsListFile).Root : new XElement("returns");
        }

        private void Save(XElement list)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ReturnsListFile));
            list.Save(ReturnsListFile);
        }
    }
}
