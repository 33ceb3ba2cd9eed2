/*
 * Backs the screen shown when no QB company file was found, letting the user browse for one.
 * Browsing uses BrowseAndSelectQBFile through the inherited browse command, and the pick is
 * accepted only if the file exists and has a .qbw or .qba extension. Continue connects the import
 * service to the chosen file and stores the connector's company info in LeadByQBContext. It then
 * disconnects and moves to entity-type confirmation when the company's tax form is a supported
 * type.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System.IO;
    using System.Windows.Forms;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Quaroria.Service.Import;
    using Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks;
    using UseCase.Commands;
    public class NoQBFileFoundViewModel : LeadByQBBaseViewModel
    {
        /// <summary>
        /// Placeholder shown in QBFileName whenever no valid file is held.
        /// </summary>
        public const string NoFileChosenText = "No File Chosen";
        /// <summary>
        /// The connector and service are resolved once in the constructor; the connector stays null
        /// if the service cannot be resolved.
        /// </summary>
        private IQBConnector myQbConnector;
        private IImportService myImportSvc;
        private string myQBFileName = string.Empty;

        public NoQBFileFoundViewModel()
        {
            myImportSvc = Ioc.TryResolve<IImportService>();
            if (myImportSvc != null)
            {
                myQbConnector = myImportSvc.QBConnector;
            }

            QBFileName = NoFileChosenText;
            // Setting the strategy here makes the inherited browse command show the QB file
            // dialog.
            BrowseFileStrategy = new BrowseAndSelectQBFile();
        }

        public string QBFileName
        {
            get
            {
                if (IsInDesignMode)
                {
                    return "StarkIndustries.QBW";
                }
                else
                {
                    return myQBFileName;
                }
            }
            set
            {
                myQBFileName = value;
                OnPropertyChanged("QBFileName");
            }
        }

        protected override void ExecuteContinueCommand()
        {
            Logger.Instance().Trace("Continue from 'No QB File Found' Screen");
            // A pick rejected by ExecuteBrowseFilesCommand is reset to null, so it lands in the
            // alert branch below.
            if (!string.IsNullOrEmpty(UserSelectedFileName))
            {
                QBConnectStatus status = myImportSvc.ConnectToQuickBooks(myQbConnector, UserSelectedFileName);
                // On any other status the method returns without navigating or alerting.
                if (QBConnectStatus.SUCCESS == status)
                {
                    myImportSvc.LeadByQBContext.SelectedCompanyInfo = myQbConnector.CurrentCompanyInfo;
                    NavigateToConfirmEntityType();
                }
            }
            else
            {
                AlertEventArgs alertMessageArgs = new AlertEventArgs("Please select a QuickBooks file and select 'Continue'.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                UseCaseMeditor.CommandMediator.Publish(CommandConstants.CommandAlertPrompt, this, alertMessageArgs);
            }
        }

        private void NavigateToConfirmEntityType()
        {
            // The connection is closed first; the company info needed afterwards was already
            // copied into LeadByQBContext.
            DisconnectFromQB();

            CompanyInfo selectedCompanyInfo = myImportSvc.LeadByQBContext.SelectedCompanyInfo;

            // Validate the tax form
            if (selectedCompanyInfo != null)
            {
                TaxFormType taxFormType = GetTaxFormType(selectedCompanyInfo.TaxForm.Trim());
                // The five listed form types lead to the confirm screen, where
                // ConfirmEntityTypeViewModel can name each of them. Anything else gets an alert
                // and an error log, and the user stays on this screen.
                switch (taxFormType)
                {
                    case TaxFormType.Form1065:
                    case TaxFormType.Form1120S:
                    case TaxFormType.Form1120:
                    case TaxFormType.Form1041:
                    case TaxFormType.FormOther:
                        ActivateTRMViewEventArgs navigationArg = new ActivateTRMViewEventArgs(TRMView.ConfirmEntityType);
                        ActivateTRMView(this, navigationArg);
                        break;
                    default:
                        AlertEventArgs alertTaxFormNotSupportedEventArgs = 
                            new AlertEventArgs(
                                "It looks like your QuickBooks company file is set to a tax form that we can't import. Please update your 'Income Tax Form Used' in your QuickBooks file under 'Company Information' before importing.", 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Exclamation
                            );
                        UseCaseMeditor.CommandMediator.Publish(CommandConstants.CommandAlertPrompt, this, alertTaxFormNotSupportedEventArgs);
                        Logger.Instance().Error(string.Format("NavigateToConfirmEntityType : Unsupported Tax Form Encountered : {0}", taxFormType.ToString()));
                        break;
                }
            }
        }

        protected override void ExecuteBrowseFilesCommand()
        {
            base.ExecuteBrowseFilesCommand();

            // An empty result skips validation entirely and leaves QBFileName as it was.
            if (!string.IsNullOrEmpty(UserSelectedFileName))
            {
                FileInfo fileInfo = new FileInfo(UserSelectedFileName);
                if (fileInfo.Exists)
                {
                    // The extension is compared lower-cased, so "Company.QBW" and "company.qbw"
                    // both pass. Any other extension, or a missing file, falls through to the
                    // reset below.
                    if (
                        fileInfo.Extension.ToLower() == ".qbw"
                        || fileInfo.Extension.ToLower() == ".qba")
                    {
                        QBFileName = Path.GetFileName(UserSelectedFileName);
                        return;
                    }
                }

                QBFileName = NoFileChosenText;
                UserSelectedFileName = null; // The file selected by the user is invalid, so set to null, so asking user to select again.
                QBImportUtil.ReportError("Please select a QuickBooks file (.QBW).");
            }
        }

        private void DisconnectFromQB()
        {
            // Disconnect is called only when a connector exists and its connection is open.
            if (myQbConnector != null && myQbConnector.IsConnectionOpen)
            {
                myQbConnector.Disconnect();
            }
        }
    }
}
