// Stands in for the problem-report, metrics and diagnostic senders and their servers: reports and
// metrics events are appended to files in a local outbox folder instead of being sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;

namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    ///<summary>
    /// The local outbox the senders write to.
    ///</summary>
    internal static class Outbox
    {
        private static string myFolder;

        internal static string Folder
        {
            get
            {
                if (string.IsNullOrEmpty(myFolder))
                {
                    myFolder = Path.Combine(Path.GetTempPath(), "Quaroria", "outbox");
                }

                Directory.CreateDirectory(myFolder);
                return myFolder;
            }
            set { myFolder = value; }
        }

        internal static void Append(string file, string line)
        {
            File.AppendAllText(Path.Combine(Folder, file), line + Environment.NewLine);
        }
    }

    ///<summary>
    /// The problem reporter.
    ///</summary>
    public class ProblemReporterService : IProblemReporterService
    {
        private static readonly ProblemReporterService myInstance = new ProblemReporterService();
        private static long myLastCode;

        ///<summary>Gets the reporter.</summary>
        public static ProblemReporterService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Files the report; returns its error code.</summary>
        public long ReportException(object sender, Exception exception, string message)
        {
            return File(exception, "User", new Dictionary<string, string> { { "Message", message } });
        }

        ///<summary>Files the report; returns its error code.</summary>
        public long SendReportInBackground(object sender, Exception exception, string feature, IDictionary<string, string> properties)
        {
            return SendReportInBackground(sender, exception, feature, properties, false);
        }

        ///<summary>Files the report; returns its error code.</summary>
        public long SendReportInBackground(object sender, Exception exception, string feature, IDictionary<string, string> properties, bool includeLogs)
        {
            return File(exception, feature, properties);
        }

        private static long File(Exception exception, string feature, IDictionary<string, string> properties)
        {
            long code = Interlocked.Increment(ref myLastCode);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}", code, feature, exception != null ? exception.GetType().Name : string.Empty, exception != null ? exception.Message : string.Empty);
            if (properties != null)
            {
                foreach (KeyValuePair<string, string> p in properties)
                {
                    sb.AppendFormat("\t{0}={1}", p.Key, p.Value);
                }
            }

            Outbox.Append("problemreports.txt", sb.ToString());
            return code;
        }
    }

    ///<summary>
    /// The metrics sender.
    ///</summary>
    public class MetricsEventService : IMetricsEventService
    {
        private static readonly MetricsEventService myInstance = new MetricsEventService();

        ///<summary>Gets the sender.</summary>
        public static MetricsEventService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets a value indicating whether metrics are sent.</summary>
        public bool EnableService { get; set; } = true;

        ///<summary>Gets the id metrics are sent under.</summary>
        public string ApplicationId
        {
            get { return Intuit.Dalvevik.Quaroria.Service.DeviceId.DeviceIdGenerator.GenerateDeviceId(); }
        }

        ///<summary>Writes the event to the outbox when sending is enabled.</summary>
        public void SendMetricsEvent(MetricsEventContext context)
        {
            if (!EnableService || context == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder(context.EventName);
            if (context.EventDetails != null)
            {
                foreach (KeyValuePair<string, string> p in context.EventDetails)
                {
                    sb.AppendFormat("\t{0}={1}", p.Key, p.Value);
                }
            }

            Outbox.Append("metrics.txt", sb.ToString());
        }
    }

    ///<summary>
    /// Writes sanitized copies of returns for the support team: every field value keeps its
    /// length but letters become "X" and digits "9".
    ///</summary>
    public class DiagnosticService : IDiagnosticService
    {
        ///<summary>
        /// Writes the sanitized copy; the return is the open one, or the saved file the
        /// context's project id names.
        ///</summary>
        public void showDialogForDiagnosticFeature(PersistTaxReturnProjectContext context)
        {
            IDictionary<string, string> values;
            if (File.Exists(context.TaxReturnProjectId))
            {
                values = TaxContainerPersistenceService.Instance.ReadFieldValues(context.TaxReturnProjectId, null);
            }
            else
            {
                values = TaxDataModelService.Instance.GetFieldValues(context);
            }

            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in values)
            {
                sb.Append(p.Key).Append('=').Append(Sanitize(p.Value)).AppendLine();
            }

            File.WriteAllText(context.PersistenceName, sb.ToString());
        }

        internal static string Sanitize(string value)
        {
            char[] chars = (value ?? string.Empty).ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (char.IsLetter(chars[i]))
                {
                    chars[i] = 'X';
                }
                else if (char.IsDigit(chars[i]))
                {
                    chars[i] = '9';
                }
            }

            return new string(chars);
        }
    }
}
