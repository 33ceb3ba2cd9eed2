namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Quaroria.Service.Import;
    using Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks;
    using Intuit.Dalvevik.Quaroria.Service.Authentication;
    using Intuit.Dalvevik.Quaroria.Service.Authentication.Authentication.WPF;
    using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
    using Intuit.Dalvevik.Quaroria.UseCase.Commands;

    using MessageBox = System.Windows.MessageBox;
    using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;
    using Intuit.Dalvevik.Map.UI.Wpf;

    /// <summary>
    /// Base class for small biz LeadByQB screens
    /// </summary>
    public class LeadByQBBaseViewModel : TaxReturnManagerBaseViewModel
    {
        /// <summary>
        /// Concrete screens assign a strategy in their constructor; while it is null, browsing
        /// always yields an empty file name.
        /// </summary>
        protected BrowseAndSelectFile BrowseFileStrategy = null;

        private RelayCommand myBackCommand = null;
        private RelayCommand myContinueCommand = null;
        private RelayCommand myBrowseFilesCommand = null;
        private RelayCommand mySkipCommand = null;

        private string myUserSelectedFileName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="LeadByQBBaseViewModel" /> class.
        /// </summary>
        public LeadByQBBaseViewModel()
        {
        }

        /// <summary>
        /// Gets the last year as four digits for Small Business LeadByQB
        /// </summary>
        public string LY4Digit
        {
            // Must stay in step with the year literals used by TransferHelper when checking and
            // rewriting formset ids.
            get { return "2014"; }
        }

        /// <summary>
        /// Gets or sets the browse and select file strategy.
        /// </summary>
        /// <value>
        /// The browse and select file strategy.
        /// </value>
        internal BrowseAndSelectFile BrowseAndSelectFileStrategy
        {
            get { return BrowseFileStrategy; }
            set { BrowseFileStrategy = value; }
        }

        /// <summary>
        /// Gets or sets the user selected file name.
        /// </summary>
        public string UserSelectedFileName
        {
            get { return myUserSelectedFileName; }

            set
            {
                myUserSelectedFileName = value;
                // Raised on every set, even when the value is unchanged, so bindings refresh after
                // a repeated browse.
                OnPropertyChanged("UserSelectedFileName");
            }
        }

        /// <summary>
        /// Gets the back command.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                if (myBackCommand == null)
                {
                    // Created on first access and then reused, so bindings always see the same
                    // command instance.
                    myBackCommand = new RelayCommand(() =>
                        {
                            ExecuteBackCommand();
                        });
                }

                return myBackCommand;
            }
        }

        /// <summary>
        /// Executes the back command.
        /// </summary>
        protected virtual void ExecuteBackCommand()
        {
            Logger.Instance().Trace("ExecuteBackCommand");
            // Pops back to whichever view came before, rather than naming a fixed screen.
            ActivateTRMViewEventArgs e = new ActivateTRMViewEventArgs(TRMView.PopToPreviousView);
            ActivateTRMView(this, e);
        }

        /// <summary>
        /// Gets Continue command.
        /// </summary>
        public ICommand ContinueCommand
        {
            get
            {
                if (myContinueCommand == null)
                {
                    myContinueCommand = new RelayCommand(() =>
                        {
                            ExecuteContinueCommand();
                        });
                }

                return myContinueCommand;
            }
        }

        /// <summary>
        /// Executes continue command.
        /// </summary>
        protected virtual void ExecuteContinueCommand()
        {
        }

        /// <summary>
        /// Gets Browse Files command.
        /// </summary>
        public ICommand BrowseFilesCommand
        {
            get
            {
                if (myBrowseFilesCommand == null)
                {
                    myBrowseFilesCommand = new RelayCommand(() =>
                        {
                            ExecuteBrowseFilesCommand();
                        });
                }

                return myBrowseFilesCommand;
            }
        }

        /// <summary>
        /// Executes the browse files command.
        /// </summary>
        protected virtual void ExecuteBrowseFilesCommand()
        {
            // A cancelled or absent dialog gives an empty string; overrides test for empty before
            // acting.
            UserSelectedFileName = (BrowseFileStrategy != null) ? BrowseFileStrategy.GetUserSelectedFile(string.Empty) : string.Empty;
        }

        /// <summary>
        /// Gets Skip command
        /// </summary>
        public ICommand SkipCommand
        {
            get
            {
                if (mySkipCommand == null)
                {
                    mySkipCommand = new RelayCommand(() =>
                        {
                            ExecuteSkipCommand();
                        });
                }

                return mySkipCommand;
            }
        }

        /// <summary>
        /// Executes skip command.
        /// </summary>
        protected virtual void ExecuteSkipCommand()
        {
            Logger.Instance().Trace("ExecuteSkipCommand");
            // TryResolve may return null; in that case the flag is left as it was, but the metric
            // and navigation still happen.
            IImportService importService = Ioc.TryResolve<IImportService>();
            if (importService != null)
            {
                // Cleared so later steps do not pull business info from a company file the user
                // chose to skip.
                importService.LeadByQBContext.ImportBizInfoFromQB = false;
            }

            IDictionary<string, string> metric = new Dictionary<string, string>();
            // The concrete screen's type name is recorded, so each derived screen reports
            // separately.
            metric["ScreenName"] = this.GetType().Name;
            MetricsAggregatorEventArgs e = new MetricsAggregatorEventArgs("LBQ.SkipImport", metric);
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, e);

            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(TRMView.GroupSelect);
            ActivateTRMView(this, args);
        }

        /// <summary>
        /// Helper function to convert tax form string to corresponding enum value
        /// </summary>
        /// <param name="taxFormString">formset template id</param>
        /// <returns>tax form type</returns>
        protected static TaxFormType GetTaxFormType(string taxFormString)
        {
            TaxFormType formType = TaxFormType.FormNone;

            // The "1120s" test must come before the plain "1120" test, because "1120s" also
            // contains "1120". For example, "…1120S…" maps to Form1120S, not Form1120. Only the
            // "1120s" and "other" checks ignore case.
            if (taxFormString.ToLower().Contains("1120s"))
            {
                formType = TaxFormType.Form1120S;
            }
            else if (taxFormString.Contains("1120"))
            {
                formType = TaxFormType.Form1120;
            }
            else if (taxFormString.Contains("1065"))
            {
                formType = TaxFormType.Form1065;
            }
            else if (taxFormString.Contains("1041"))
            {
                formType = TaxFormType.Form1041;
            }
            else if (taxFormString.ToLower().Contains("other"))
            {
                formType = TaxFormType.FormOther;
            }
            else
            {
                // Unmatched strings fall through to FormNone; callers treat FormNone as
                // unsupported.
                Logger.Instance().Error(string.Format("Unsupported Tax Form Type Detected : {0}", taxFormString));
            }

            return formType;
        }

        /// <summary>
        /// Helper function to lookup formset template id
        /// </summary>
        /// <param name="taxFormType">tax form type</param>
        /// <returns>formset template id</returns>
        internal static string GetFormSetTemplateId(TaxFormType taxFormType)
        {
            string templateId = string.Empty;

            // FormOther shares the 1041 template. FormNone and any other value yield an empty id,
            // which callers must check for.
            switch (taxFormType)
            {
                case TaxFormType.Form1041:
                case TaxFormType.FormOther:
                    templateId = TemplateIdConfig.TemplateId1041;
                    break;
                case TaxFormType.Form1065:
                    templateId = TemplateIdConfig.TemplateId1065;
                    break;
                case TaxFormType.Form1120:
                    templateId = TemplateIdConfig.TemplateId1120;
                    break;
                case TaxFormType.Form1120S:
                    templateId = TemplateIdConfig.TemplateId1120S;
                    break;
                default:
                    Logger.Instance().Error(string.Format("GetFormSetTemplateId - Unsupported tax form encountered : {0}", taxFormType.ToString()));
                    break;
            }

            return templateId;
        }

        /// <summary>
        /// Helper class for transfer return work flow
        /// </summary>
        protected class TransferHelper
        {
            /// <summary>
            /// Does the transfer.
            /// </summary>
            /// <param name="returnToTransfer">The return to transfer.</param>
            public void DoTransfer(string returnToTransfer)
            {
                // Each step shows its own alert on failure and returns an empty id or false, so
                // this method just stops at the first failure.
                Logger.Instance().Trace("ExecuteTransferReturnCommand");

                AuthenticationCredentialsData credentials = new AuthenticationCredentialsData();

                // Credentials are passed by ref because a password prompt can replace the
                // instance.
                if (!this.TransferFileCredentials(returnToTransfer, ref credentials))
                {
                    return;
                }

                string lyFormsetId = this.GetLYFormsetIdFromTaxReturn(returnToTransfer, credentials);
                if (string.IsNullOrEmpty(lyFormsetId))
                {
                    return;
                }

                string cyFormsetId = this.FormCYFormsetId(lyFormsetId);
                if (string.IsNullOrEmpty(cyFormsetId))
                {
                    return;
                }

                // Unlike ExecuteSkipCommand, there is no null check here: the import service must
                // be registered before a transfer.
                IImportService importService = Ioc.TryResolve<IImportService>();
                // The context is filled in before NewTaxReturn is published, so the new return can
                // find the file and credentials it needs.
                importService.LeadByQBContext.TransferLastYearReturn = true;

                importService.LeadByQBContext.SelectedLastYearTaxFileInfo = new LastYearTaxFileInfo();
                importService.LeadByQBContext.SelectedLastYearTaxFileInfo.Credentials = credentials;
                importService.LeadByQBContext.SelectedLastYearTaxFileInfo.FileName = returnToTransfer;

                NewTaxReturnEventArgs e = new NewTaxReturnEventArgs(cyFormsetId, TaxReturnMode.Default);
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this, e);
            }

            /// <summary>
            /// Formulates the CY formset ID from LY formset ID.
            /// </summary>
            /// <param name="lyFormsetID">The ly formset ID.</param>
            /// <returns>CY Formset ID</returns>
            private string FormCYFormsetId(string lyFormsetID)
            {
                // Turns a last-year id into this year's by swapping the year text. For example,
                // "X2014Y" becomes "X2015Y". Every occurrence is replaced.
                string cyformsetId = lyFormsetID.Replace("2014", "2015");
                // An individual return maps to the 1040 template and is refused. Authentication
                // state is reset so the next selection starts fresh.
                if (cyformsetId == TemplateIdConfig.TemplateId1040)
                {
                    cyformsetId = string.Empty;
                    TaxContainerAuthenticationManager.Instance.ResetTaxContainerAuthenticationProperties();
                    ReportError(string.Format("Oops! It looks like you selected {0}. Please select a business return (1120, 1120s, or 1065) or a trust or estate return (1041) to transfer.", "1040 Individual Tax Return"));
                }

                return cyformsetId;
            }

            /// <summary>
            /// Gets the formset ID from last year's tax return.
            /// </summary>
            /// <param name="returnToTransfer">return to transfer</param>
            /// <param name="credentials">credentials</param>
            /// <returns>formset id of last year's tax return</returns>
            private string GetLYFormsetIdFromTaxReturn(string returnToTransfer, AuthenticationCredentialsData credentials)
            {                
                string lyFormsetId = TaxReturnPresenter.GetFormsetIDFromFile(returnToTransfer, credentials);

                // Check to verify formsetId is not null or empty
                if (string.IsNullOrEmpty(lyFormsetId))
                {
                    ReportError("Uh-oh! We can't read the file you selected. Please make sure you've selected the right file and try again, or select \"Continue Without Transferring\" and we'll help you enter your info manually.");
                }
                else
                {
                    // Check to verify last year formsetID contains last year year
                    bool TSContainsLY = lyFormsetId.Contains("2014");
                    // A readable file from a year other than 2014 is refused, and an empty id is
                    // returned.
                    if (!TSContainsLY)
                    {
                        ReportError(string.Format("Please select a {0} tax return to transfer.", "2014"));
                        lyFormsetId = string.Empty;
                    }
                }

                return lyFormsetId;
            }

            private static void ReportError(string errorMsg)
            {
                AlertEventArgs args = new AlertEventArgs(errorMsg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", null, args);
            }

            /// <summary>
            /// Transfers the file credentials.
            /// </summary>
            /// <param name="transferFile">The transfer file.</param>
            /// <param name="credentials">The credentials.</param>
            /// <returns>TRUE - If Transfer File Credentials are Found.</returns>
            private bool TransferFileCredentials(string transferFile, ref AuthenticationCredentialsData credentials)
            {
                bool status = true;
                try
                {
                    IFileProtectionService fileProtectService = FileProtectionService.Instance;

                    // here we are only using Authenticate as opposed to authorize + encrypt + decrypt
                    // this will mean if the file is encrypted and can be read and is password protected with different password - we will bypass the need to re-enter, 
                    // we are just checking whether the file can be read given the credentials or password
                    if (fileProtectService.Authenticate(transferFile, credentials) == AuthenticationResultCode.RequiresUserAttention)
                    {
                        PromptForCredentialsViewModel viewModel = new PromptForCredentialsViewModel(transferFile, credentials);
                        PromptForCredentialsView dialog = new PromptForCredentialsView(viewModel);

                        IDialogPrompt dialogPrompt = new WpfDialogPromptProxy(dialog);
                        object dialogResult = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", dialogPrompt, new System.EventArgs());
                        // A null dialog result keeps status true and the original credentials.
                        // Only an explicit non-true result cancels.
                        if (dialogResult != null)
                        {
                            if ((bool?)dialogResult == true)
                            {
                                credentials = viewModel.Credentials;
                            }
                            else
                            {
                                status = false;
                            }
                        }
                    }
                }
                catch (FileNotFoundException fnfex)
                {
                    // we can't read the file
                    Logger.Instance().Error(fnfex);
                }

                return status;
            }
        }

        /// <summary>
        /// The ordinal values are fixed only for FormNone = 0; inserting a member renumbers the
        /// ones after it.
        /// </summary>
        public enum TaxFormType : int
        {
            FormNone = 0,
            Form1065,
            Form1120S,
            Form1120,
            Form1041,
            FormOther
        }        
    }
}
