using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    ///<summary>
    /// Sends problem reports.
    ///</summary>
    public interface IProblemReporterService
    {
        ///<summary>Reports an exception to the user's problem report; returns the report's error code.</summary>
        long ReportException(object sender, Exception exception, string message);

        ///<summary>Files a report without the user's involvement; returns the report's error code.</summary>
        long SendReportInBackground(object sender, Exception exception, string feature, IDictionary<string, string> properties);

        ///<summary>Files a report without the user's involvement; returns the report's error code.</summary>
        long SendReportInBackground(object sender, Exception exception, string feature, IDictionary<string, string> properties, bool includeLogs);
    }

    ///<summary>
    /// Sends usage metrics.
    ///</summary>
    public interface IMetricsEventService
    {
        ///<summary>Gets or sets a value indicating whether metrics are sent.</summary>
        bool EnableService { get; set; }

        ///<summary>Sends a metrics event.</summary>
        void SendMetricsEvent(MetricsEventContext context);
    }

    ///<summary>
    /// Makes diagnostic copies of returns.
    ///</summary>
    public interface IDiagnosticService
    {
        ///<summary>Writes a sanitized copy of the return the context names to its persistence name.</summary>
        void showDialogForDiagnosticFeature(PersistTaxReturnProjectContext context);
    }
}
