// Stand-in for the problem-report feature (Intuit.Spc.Map.Features.Reporter): no dialog and no server;
// "sending" a report writes it, with its custom fields and attachments, into a new folder under
// <LocalApplicationData>/Intuit/ProblemReports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using Microsoft.Win32;

namespace Intuit.Spc.Map.Features.Reporter
{
    public class ProductInfo
    {
        public ProductInfo(string productName, string subproductName, string productRelease, string productVersion, string sku, string productType)
        {
            ProductName = productName;
            SubproductName = subproductName;
            ProductRelease = productRelease;
            ProductVersion = productVersion;
            Sku = sku;
            ProductType = productType;
        }

        public string ProductName { get; private set; }

        public string SubproductName { get; private set; }

        public string ProductRelease { get; private set; }

        public string ProductVersion { get; private set; }

        public string Sku { get; private set; }

        public string ProductType { get; private set; }
    }

    /// <summary>
    /// The products installed on the machine, from the registry's uninstall entries.
    /// </summary>
    public class InstalledProductsInfo
    {
        public InstalledProductsInfo(bool includeVersions)
        {
            Products = new List<string>();
            using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                if (uninstall == null)
                {
                    return;
                }
                foreach (string name in uninstall.GetSubKeyNames())
                {
                    using (RegistryKey product = uninstall.OpenSubKey(name))
                    {
                        string version = includeVersions ? product.GetValue("DisplayVersion") as string : null;
                        Products.Add(version == null ? name : name + " " + version);
                    }
                }
            }
        }

        public List<string> Products { get; private set; }
    }

    public class ProblemReport
    {
        public ProblemReport(Exception exception, ProductInfo productInfo) : this(0, exception, productInfo)
        {
        }

        public ProblemReport(int errorCode, Exception exception, ProductInfo productInfo)
        {
            ErrorCode = errorCode;
            Exception = exception;
            ProductInfo = productInfo;
            ReportSource = exception.Source ?? productInfo.SubproductName;
            Attachments = new List<string>();
            Infos = new List<InstalledProductsInfo>();
        }

        public int ErrorCode { get; private set; }

        public Exception Exception { get; private set; }

        public ProductInfo ProductInfo { get; private set; }

        public string ReportSource { get; private set; }

        public List<string> Attachments { get; private set; }

        public List<InstalledProductsInfo> Infos { get; private set; }

        public void AddAttachment(string file)
        {
            Attachments.Add(file);
        }

        /// <summary>
        /// Attaches the files of a folder (and its sub folders); a missing folder adds nothing.
        /// </summary>
        public void AddAttachments(string folder, bool recursive)
        {
            string path = folder.Replace('\\', Path.DirectorySeparatorChar);
            if (Directory.Exists(path))
            {
                Attachments.AddRange(Directory.GetFiles(path, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
            }
        }

        public void AddInfo(InstalledProductsInfo info)
        {
            Infos.Add(info);
        }
    }

    public interface IReportAppender
    {
        void AppendToReport(ProblemReport report);
    }

    public class SendReportCompletedEventArgs : EventArgs
    {
    }

    public abstract class ReportSender
    {
        protected ReportSender(ProblemReport report)
        {
            Report = report;
        }

        public ProblemReport Report { get; private set; }

        public event EventHandler<SendReportCompletedEventArgs> SendReportCompleted;

        public abstract string SendReport();

        public void SendReportAsync()
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    SendReport();
                }
                catch (Exception)
                {
                    // a report that cannot be written is lost, as one the server refuses would be
                }
                EventHandler<SendReportCompletedEventArgs> handler = SendReportCompleted;
                if (handler != null)
                {
                    handler(this, new SendReportCompletedEventArgs());
                }
            });
        }
    }

    /// <summary>
    /// Sends a report with its custom fields to the feedback service: here, into a report folder.
    /// </summary>
    public class SimpleFeedbackLoopReportSender : ReportSender
    {
        private List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public SimpleFeedbackLoopReportSender(ProblemReport report, string serviceUrl, string lookupUrl) : base(report)
        {
            ServiceUrl = serviceUrl;
            LookupUrl = lookupUrl;
        }

        public string ServiceUrl { get; private set; }

        public string LookupUrl { get; private set; }

        public static string ReportsFolder
        {
            get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intuit"), "ProblemReports"); }
        }

        public void AddCustomFieldValue(string name, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Writes report.xml and copies of the attachments into a new folder; returns the folder.
        /// </summary>
        public override string SendReport()
        {
            string folder = Path.Combine(ReportsFolder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Report.ErrorCode);
            Directory.CreateDirectory(folder);
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("ProblemReport");
            document.AppendChild(root);
            root.SetAttribute("ErrorCode", Report.ErrorCode.ToString());
            root.SetAttribute("Product", Report.ProductInfo.ProductName);
            root.SetAttribute("Subproduct", Report.ProductInfo.SubproductName);
            root.SetAttribute("Release", Report.ProductInfo.ProductRelease);
            root.SetAttribute("Version", Report.ProductInfo.ProductVersion);
            root.SetAttribute("Sku", Report.ProductInfo.Sku);
            root.SetAttribute("ProductType", Report.ProductInfo.ProductType);
            root.SetAttribute("ServiceUrl", ServiceUrl);
            root.SetAttribute("LookupUrl", LookupUrl);
            root.AppendChild(document.CreateElement("Message")).InnerText = Report.Exception.Message;
            foreach (KeyValuePair<string, string> field in m_fields)
            {
                XmlElement f = document.CreateElement("Field");
                f.SetAttribute("Name", field.Key);
                f.InnerText = field.Value;
                root.AppendChild(f);
            }
            foreach (InstalledProductsInfo info in Report.Infos)
            {
                foreach (string product in info.Products)
                {
                    root.AppendChild(document.CreateElement("InstalledProduct")).InnerText = product;
                }
            }
            foreach (string attachment in Report.Attachments)
            {
                try
                {
                    File.Copy(attachment, Path.Combine(folder, Path.GetFileName(attachment)), true);
                    root.AppendChild(document.CreateElement("Attachment")).InnerText = Path.GetFileName(attachment);
                }
                catch (IOException)
                {
                }
            }
            document.Save(Path.Combine(folder, "report.xml"));
            return folder;
        }
    }

    public class ViewConfiguration
    {
        public string Title { get; set; }

        public Uri CustomerSupportUri { get; set; }

        public Uri PrivacyPolicyUri { get; set; }

        public string HeaderWhenSolutionNotFound { get; set; }

        public string DetailWhenSolutionNotFound { get; set; }

        public string HeaderWhenSolutionFound { get; set; }

        public string DetailWhenSolutionFound { get; set; }
    }

    public class WpfViewConfiguration : ViewConfiguration
    {
    }

    public enum ProblemReportOperation
    {
        Send,
        CheckForSolutionAndSend
    }

    /// <summary>
    /// Runs a report operation. With no dialog and no solution service here, both operations send the
    /// report; the answer is true once it is written, false when writing it failed.
    /// </summary>
    public class ProblemReportController
    {
        private ReportSender m_sender;

        public ProblemReportController(ReportSender sender, ViewConfiguration configuration)
        {
            m_sender = sender;
        }

        public bool? ShowModal(ProblemReportOperation operation)
        {
            try
            {
                m_sender.SendReport();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
