using System;
using System.IO;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Service.Authentication;
using Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Quaroria.Service.Import
{
    ///<summary>
    /// The prior-year file the small-business wizard chose to transfer.
    ///</summary>
    public class LastYearTaxFileInfo
    {
        ///<summary>Gets or sets the file.</summary>
        public string FileName { get; set; }

        ///<summary>Gets or sets the file's password.</summary>
        public AuthenticationCredentialsData Credentials { get; set; }
    }

    ///<summary>
    /// What the small-business wizard ("lead by QuickBooks") decided.
    ///</summary>
    public class LeadByQBContext
    {
        ///<summary>Gets or sets a value indicating whether business information is imported from QuickBooks.</summary>
        public bool ImportBizInfoFromQB { get; set; }

        ///<summary>Gets or sets a value indicating whether last year's return is transferred.</summary>
        public bool TransferLastYearReturn { get; set; }

        ///<summary>Gets or sets the chosen company file.</summary>
        public CompanyInfo SelectedCompanyInfo { get; set; }

        ///<summary>Gets or sets the chosen prior-year file.</summary>
        public LastYearTaxFileInfo SelectedLastYearTaxFileInfo { get; set; }

        ///<summary>Gets or sets the wizard screens visited.</summary>
        public string ScreensVisited { get; set; }

        ///<summary>Forgets every decision.</summary>
        public void Reset()
        {
            ImportBizInfoFromQB = false;
            TransferLastYearReturn = false;
            SelectedCompanyInfo = null;
            SelectedLastYearTaxFileInfo = null;
            ScreensVisited = null;
        }
    }

    ///<summary>
    /// Imports data into a new return: from QuickBooks, or a prior-year PDF.
    ///</summary>
    public interface IImportService
    {
        ///<summary>Gets the wizard's decisions.</summary>
        LeadByQBContext LeadByQBContext { get; }

        ///<summary>Gets or sets the QuickBooks connector.</summary>
        IQBConnector QBConnector { get; set; }

        ///<summary>Gets a value indicating whether the return is led by a QuickBooks company.</summary>
        bool UseLeadByQuickBooks { get; }

        ///<summary>Opens a company file through the connector.</summary>
        QBConnectStatus ConnectToQuickBooks(IQBConnector connector, string fileName);

        ///<summary>Imports a prior-year return printed to PDF; false when the file cannot be imported.</summary>
        bool ImportPDF(string fileName);

        ///<summary>Sets the service up for a return just created or opened; resetWizard forgets the wizard's decisions.</summary>
        void InitializeImport(bool resetWizard);
    }

    ///<summary>
    /// The import service.
    ///</summary>
    public class ImportService : IImportService
    {
        private readonly LeadByQBContext myContext = new LeadByQBContext();

        ///<summary>Gets the wizard's decisions.</summary>
        public LeadByQBContext LeadByQBContext
        {
            get { return myContext; }
        }

        ///<summary>Gets or sets the QuickBooks connector.</summary>
        public IQBConnector QBConnector { get; set; }

        ///<summary>Gets a value indicating whether the wizard chose a company or a prior-year file.</summary>
        public bool UseLeadByQuickBooks
        {
            get { return myContext.SelectedCompanyInfo != null || myContext.TransferLastYearReturn; }
        }

        ///<summary>Opens the file; the connector is kept when it opened.</summary>
        public QBConnectStatus ConnectToQuickBooks(IQBConnector connector, string fileName)
        {
            if (connector == null)
            {
                throw new ArgumentNullException("connector");
            }

            QBConnectStatus status = connector.Connect(fileName);
            if (status == QBConnectStatus.SUCCESS)
            {
                QBConnector = connector;
            }

            return status;
        }

        ///<summary>No PDF reader is part of the product, so a PDF cannot be imported.</summary>
        public bool ImportPDF(string fileName)
        {
            Logger.Instance().Info("ImportService.ImportPDF: no PDF import for " + Path.GetFileName(fileName));
            return false;
        }

        ///<summary>Sets the service up for a return.</summary>
        public void InitializeImport(bool resetWizard)
        {
            if (resetWizard)
            {
                myContext.Reset();
            }
        }
    }

    ///<summary>
    /// Reports a failed transfer.
    ///</summary>
    public static class HandleTransferException
    {
        ///<summary>Logs the failure, reports it through <see cref="QBImportUtil.ReportError"/> and shows it to the user.</summary>
        public static void DisplayErrorMessage(string fileName, string message)
        {
            string text = string.Format("{0} ({1})", message, fileName);
            QBImportUtil.ReportError(text);
            (Ioc.TryResolve<IAlertService>() ?? AlertService.Instance).Alert(string.Empty, text, MessageBoxButtons.OK, MessageBoxIcon.Hand, 0);
        }
    }
}
