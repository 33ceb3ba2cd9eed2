/*
 * Backs the screen for picking a transfer file by hand. Browsing goes through the inherited
 * command with BrowseAndSelectTransferFile, and the chosen file name is shown in TransferFileName.
 * Continue hands the chosen path to TransferHelper.DoTransfer, or alerts when nothing is chosen.
 * Skip publishes a metrics event and navigates to the start of the lead-by-QB flow.
 */
using System;
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System.IO;
    using System.Windows.Forms;

    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Quaroria.UseCase.Commands;
    using System.Diagnostics;
    public class NoTransferFileBizViewModel : LeadByQBBaseViewModel
    {
        private const string NoFileChosenText = "No File Chosen";
        
        private string myTransferFileName = string.Empty;

        public NoTransferFileBizViewModel()
        {
            TransferFileName = NoFileChosenText;
            BrowseFileStrategy = new BrowseAndSelectTransferFile();
        }

        public string TransferFileName
        {
            get
            {
                if (IsInDesignMode)
                {
                    return "StarkIndustries.tax2012";
                }
                else
                {
                    return myTransferFileName;
                }
            }
            set
            {
                myTransferFileName = value;
                OnPropertyChanged("TransferFileName");
            }
        }

        protected override void ExecuteContinueCommand()
        {
            Logger.Instance().Trace("Continue from 'No Transfer File Found' Screen");

            if (!string.IsNullOrEmpty(UserSelectedFileName))
            {
                // A new helper is created on each Continue, and what follows the transfer is left
                // to DoTransfer.
                TransferHelper helper = new TransferHelper();
                helper.DoTransfer(UserSelectedFileName);
            }
            else
            {
                // Tell user to select a file
                string alertMessage = "Please select your " + LY4Digit + " tax return and select 'Continue' to transfer.";
                AlertEventArgs alertMessageArgs = new AlertEventArgs(alertMessage, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                UseCaseMeditor.CommandMediator.Publish(CommandConstants.CommandAlertPrompt, this, alertMessageArgs);
            }
        }

        protected override void ExecuteBrowseFilesCommand()
        {
            base.ExecuteBrowseFilesCommand();
            // Unlike the QB screen, no existence or extension check is made here. Any non-empty
            // pick is shown by its file name, and an empty one restores the placeholder.
            TransferFileName = !String.IsNullOrEmpty(UserSelectedFileName)
                    ? Path.GetFileName(UserSelectedFileName)
                    : NoFileChosenText;
        }

        /// <summary>
        /// Handles the case when the user skips prompt to transfer file
        /// </summary>
        protected override void ExecuteSkipCommand()
        {
            var customData = new System.Collections.Generic.Dictionary<string,string>();
            // The skip is recorded with a files-found count of "0".
            customData["NumOfTxfrFilesFound"] = "0";

            Intuit.Dalvevik.Map.MetricsAggregatorEventArgs metricsArgs = new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs("LBQ.SkipTransfer", customData);
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, metricsArgs);

            Intuit.Dalvevik.Map.Logger.Instance().Trace("Continue Without Transfer from 'No Transfer File Found View Model'");

            // Skipping navigates to the StartLeadByQB view instead of running a transfer.
            ActivateTRMViewEventArgs navigationArg = new ActivateTRMViewEventArgs(TRMView.StartLeadByQB);
            ActivateTRMView(this, navigationArg);
        }
    }
}
