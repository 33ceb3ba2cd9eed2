/*
 * Backs the screen that asks whether to import business info from QB. Continue first publishes a
 * metrics event naming the choice. On yes, it checks that the import service's connector can
 * connect, counts the company files found and navigates to the one-file, no-file or many-files
 * screen; on no, it navigates to entity-type selection. When the connection check fails, the user
 * is alerted, the choice is reset to no, and no navigation happens.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Quaroria.Service.Import;
    using Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks;

    public class DoYouWantToImportBizInfoViewModel : LeadByQBBaseViewModel
    {
        /// <summary>
        /// Defaults to yes, so the import path is taken unless the view clears it.
        /// </summary>
        private bool myImportBizInfo = true;

        public DoYouWantToImportBizInfoViewModel()
        {
        }

        public bool ImportBizInfo
        {
            get
            {
                return myImportBizInfo;
            }
            set
            {
                myImportBizInfo = value;
                OnPropertyChanged("ImportBizInfo");
            }
        }

        protected override void ExecuteContinueCommand()
        {
            Logger.Instance().Trace("Continue from 'Want to Import Biz Info?' Screen");

            // fire metrics event
            var metricCustomDataDict = new Dictionary<string, string>();
            string eventName = ImportBizInfo ? "LBQ.ImportBizInfo" : "LBQ.DoNotImportBizInfo";
            var metricsArgs = new MetricsAggregatorEventArgs(eventName, metricCustomDataDict);
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, metricsArgs);

            ActivateTRMViewEventArgs navigationArgs = null;

            if (ImportBizInfo)
            {
                // Confirm QB is installed and Business wants to import their info.,
                var importSvc = Ioc.TryResolve<IImportService>();
                var qbc = importSvc.QBConnector;

                // With no connector, navigationArgs stays null and Continue does nothing further.
                if (qbc != null)
                {
                    QBConnectStatus status = qbc.CanConnect();
                    if (QBConnectStatus.SUCCESS == status)
                    {
                        // The progress event is announced before the company search runs.
                        UseCaseMeditor.EventMediator.Publish(UseCaseEvents.EventProgress, this, new ProgressEventArgs("connecttoqb", "Searching for your QuickBooks file...", true));

                        IList<CompanyInfo> list = qbc.GetCompanies();
                        // For example, two files found gives Count 2 and the many-files screen,
                        // zero gives the no-file screen, and exactly one gives the one-file
                        // screen.
                        if (list.Count == 1)
                        {
                            // QB is installed and business wants biz info imported. Navigate user to screen where they can confirm/connect QB file and their entity type.
                            navigationArgs = new ActivateTRMViewEventArgs(TRMView.OneQBFileFound);
                        }
                        else if (list.Count == 0)
                        {
                            navigationArgs = new ActivateTRMViewEventArgs(TRMView.NoQBFileFound);
                        }
                        else
                        {
                            navigationArgs = new ActivateTRMViewEventArgs(TRMView.ManyQBFilesFound);
                        }
                    }
                    else
                    {
                        // No QB is on the system. Alert the user.
                        string alertMessage = "Oops! We can't find QuickBooks on your computer. Please make sure QuickBooks is installed and you've opened your company file at least once on this computer.";
                        AlertEventArgs alertMessageArgs = new AlertEventArgs(alertMessage, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        UseCaseMeditor.CommandMediator.Publish(Commands.CommandConstants.CommandAlertPrompt, this, alertMessageArgs);

                        // Reset to no import bez info.
                        ImportBizInfo = false;
                    }
                }
            }
            else
            {
                // User does not want biz info imported. Ask them to choose an entity type.
                navigationArgs = new ActivateTRMViewEventArgs(TRMView.GroupSelect);
            }

            // Only the failed-connection and missing-connector paths leave this null.
            if (navigationArgs != null)
            {
                ActivateTRMView(this, navigationArgs);
            }
        }
    }
}
