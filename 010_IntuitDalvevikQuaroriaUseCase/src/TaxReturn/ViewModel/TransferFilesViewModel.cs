/*
 * Runs the multi-screen flow that moves prior-year return data into the current return. The
 * constructor loads the transferable returns and the supported formats, subscribes to the
 * project-created event and shows the first screen. Later screens are swapped in through
 * TransferContent. Button presses arrive as strings on ActionCommand, and ExecuteAction routes
 * each one to one of four outcomes: a browse, a transfer, a help topic, or a result code handed
 * back to the interview. Each transfer path ends in TransferReturn(file, credentials), which
 * imports the data and shows the progress screen. When progress finishes,
 * TransferProgressCompleted picks the report screen. SearchState, SearchResults and the ReturnInfo
 * count are kept in step by UpdateState.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Service;
using Intuit.Dalvevik.Quaroria.Service.Authentication;
using Intuit.Dalvevik.Quaroria.Service.Authentication.Authentication.WPF;
using Intuit.Dalvevik.Quaroria.Service.EasyStep;
using Intuit.Dalvevik.Quaroria.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Quaroria.Service.Help;
using Intuit.Dalvevik.Quaroria.Service.Import;
using Intuit.Dalvevik.Quaroria.Service.Interview;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.Personal;

using Application = System.Windows.Forms.Application;
using WpfMessageBox = System.Windows.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using DialogResult = System.Windows.Forms.DialogResult;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel
{
    public class TransferFilesViewModel : ViewModelBase
    {
        /// <summary>
        /// Made in the default constructor only to list transferable returns. The transfer, report
        /// and calculation calls below go through the static TaxReturnPresenter members instead.
        /// </summary>
        TaxReturnPresenter myTaxReturnPresenter = null;
        /// <summary>
        /// For transfer of TurboTax tax returns INTERNAL USE ONLY!!!
        /// </summary>
        public string CY4Digit { get { return "2015"; } }
        /// <summary>
        /// The last-year strings build every extension this class compares against. For example,
        /// LY4Digit "2014" gives ".tax2014", LY2Digit gives ".t14" and LY1Digit gives ".ta4".
        /// </summary>
        public string LY4Digit { get { return "2014"; } }
        public string LY2Digit { get { return "14"; } }
        public string LY1Digit { get { return "4"; } }

        /// <summary>
        /// This field and myTaxFileSearchResults are set directly in the constructor so that no
        /// change handlers run before ReturnInfo exists.
        /// </summary>
        private SearchOperationState mySearchState;

        /// <summary>
        /// Each real change re-derives SearchResults through UpdateState before PropertyChanged is
        /// raised. Assigning the same value does nothing.
        /// </summary>
        public SearchOperationState SearchState
        {
            get { return mySearchState; }
            set
            {
                if (mySearchState != value)
                {
                    mySearchState = value;
                    OnSearchStateChanged();
                    OnPropertyChanged("SearchState");
                }
            }
        }

        TaxFileSearchResults myTaxFileSearchResults;

        /// <summary>
        /// UpdateState also writes this property, and this setter calls UpdateState again. The
        /// recursion stops because the second pass computes the same value and the equality check
        /// skips the set.
        /// </summary>
        public TaxFileSearchResults SearchResults
        {
            get { return myTaxFileSearchResults; }
            set
            {
                if (myTaxFileSearchResults != value)
                {
                    myTaxFileSearchResults = value;
                    OnSearchStateChanged();
                    OnPropertyChanged("SearchResults");
                }
            }
        }

        private bool myTransferFileSelected;

        public bool TransferFileSelected
        {
            get { return myTransferFileSelected; }
            set
            {
                if (myTransferFileSelected != value)
                {
                    myTransferFileSelected = value;
                    OnPropertyChanged("TransferFileSelected");
                }
            }
        }

        /// <summary>
        /// Set to true only when a PDF import succeeds. TransferProgressCompleted reads it to
        /// choose between handing back a result code and showing a report.
        /// </summary>
        private bool isPDFTransfer;
        /// <summary>
        /// Read from configuration, and true when the key is missing. It gates both the PDF branch
        /// in TransferReturn and the PDF browse filter in GetDefaultExtension.
        /// </summary>
        private bool isPDFTransferSupported;

        private ObservableCollection<string> mySupportedFileFormats;

        public ObservableCollection<string> SupportedFileFormats
        {
            get { return mySupportedFileFormats; }
            set
            {
                mySupportedFileFormats = value;
                OnPropertyChanged("SupportedFileFormats");
            }
        }

        /// <summary>
        /// The format calls yield ".t14" and ".ta4", the same values LY2Digit and LY1Digit produce.
        /// SendTransferYOYMetrics compares extensions against these, ignoring case.
        /// </summary>
        private string m_taxCutFileExt = string.Format("{0}{1}", ".t", "14");
        private string m_taxActFileExt = string.Format("{0}{1}", ".ta", "4");

        private string myTitle = string.Format("Transferring Your {0} Tax Info To Your {1} Tax Return", "2014", "2015");

        /// <summary>
        /// Default and visual studio ctor
        /// </summary>
        public TransferFilesViewModel()
        {
            // Design mode only fills a sample format list. No configuration, services or mediator
            // are touched, so a designer can build the view.
            if (!IsInDesignMode)
            {
                // Initiate PDF Information
                InitPDFInformation();

                // Release undoes this subscription, so every instance made here should be released
                // when the flow ends.
                UseCaseMeditor.EventMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.TaxReturnProjectCreated", TaxReturnProjectCreatedHandler);

                // Both collections must exist before the lines below add to them and before
                // UpdateState reads ReturnInfo.Count.
                ReturnInfo = new ObservableCollection<ReturnInfo>();
                SupportedFileFormats = new ObservableCollection<string>();
                mySearchState = SearchOperationState.Searching;
                myTaxFileSearchResults = TaxFileSearchResults.SearchingNoFilesFound;

                TransferFileSelected = false;

                // The entries are built from the last-year digits, for example "(.tax2014)". Only
                // 1040 returns also list the ".t14" and ".ta4" formats.
                SupportedFileFormats.Add(string.Format("TurboTax (.tax{0})", LY4Digit));
                if (Is1040)
                {
                    SupportedFileFormats.Add(string.Format("H&R Block at Home (.t{0})", LY2Digit));
                    SupportedFileFormats.Add(string.Format("TaxAct (.ta{0})", LY1Digit));
                }

                // The handler is attached before the loop below fills the collection. The first
                // Add therefore moves SearchResults from SearchingNoFilesFound to FilesFound.
                ReturnInfo.CollectionChanged += OnReturnInfoCollectionChanged;

                // If the presenter or configuration throws, the error is logged and the flow goes
                // on with an empty return list. The first screen still appears.
                try
                {
                    myTaxReturnPresenter = new TaxReturnPresenter();
                    ConfigManager.GetConfiguration(ConfigConst.ProductAttributes);
                    foreach (ReturnInfo info in myTaxReturnPresenter.TransferableReturns)
                    {
                        ReturnInfo.Add(info);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel.TransferFilesViewModel() - Unable to retrieve TransferableReturns.", e);
                }

                // Always the last step, so the first screen binds to collections that are already
                // filled.
                ShowTransferFilesUserControl();
            }
            else
            {
                // Sample values shown only in the designer.
                SupportedFileFormats = new ObservableCollection<string>();
                SupportedFileFormats.Add("TurboTax (.tax2011)");
                SupportedFileFormats.Add("H&R Block at Home (.t11)");
                SupportedFileFormats.Add("TaxAct (.ta1)");
            }
        }

        /// <summary>
        /// Any add, remove or reset in the return list re-derives SearchResults.
        /// </summary>
        private void OnReturnInfoCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateState();
        }

        private void OnSearchStateChanged()
        {
            UpdateState();
        }

        /// <summary>
        /// Maps the search phase and the return count to a result. While Searching, 0 returns gives
        /// SearchingNoFilesFound. When Ended, 0 returns gives SearchEndedNoFilesFound, which
        /// GetDefaultExtension tests for. Any count above 0 gives FilesFound in either phase. Any
        /// other SearchState leaves SearchResults unchanged.
        /// </summary>
        private void UpdateState()
        {
            switch (SearchState)
            {
                case SearchOperationState.Searching:
                    {
                    if (ReturnInfo.Count == 0)
                    {
                        SearchResults = TaxFileSearchResults.SearchingNoFilesFound;
                    }
                    else
                    {
                        SearchResults = TaxFileSearchResults.FilesFound;
                    }

                    break;
                    }
                case SearchOperationState.Ended:
                    {
                        if (ReturnInfo.Count == 0)
                        {
                            SearchResults = TaxFileSearchResults.SearchEndedNoFilesFound;
                        }
                        else
                        {
                            SearchResults = TaxFileSearchResults.FilesFound;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Only the PDF flags are set here. ReturnInfo, the formats, the subscription and the first
        /// screen stay unset on this path.
        /// </summary>
        public TransferFilesViewModel(ViewExecutionContext env)
        {
            InitPDFInformation();
        }

        /// <summary>
        /// Initialize PDF transfer member varialbes
        /// </summary>
        private void InitPDFInformation()
        {
            // The flag is reset here so that only a successful PDF import in TransferReturn turns
            // it on.
            isPDFTransfer = false;
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            isPDFTransferSupported = config.GetBoolean("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.TransferPDFSupportKey", true);
        }

        ~TransferFilesViewModel()
        {
        }

        /// <summary>
        /// Must be called when the view model is discarded. Otherwise the handler stays registered
        /// with the event mediator.
        /// </summary>
        public void Release()
        {
            UseCaseMeditor.EventMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.TaxReturnProjectCreated", TaxReturnProjectCreatedHandler);
        }

        /// <summary>
        /// Providing the View a wrapper around its UserControl.Content property.
        /// </summary>
        private object myTransferContent;
        /// <summary>
        /// The View (WptaWindow) binds to this to NavigateToContent the UserControl.Content to the designated
        /// TransferContent
        /// </summary>
        public object TransferContent
        {
            // Setting this swaps the visible screen. Each Show* method below writes its control
            // here.
            get { return myTransferContent; }
            set
            {
                myTransferContent = value;
                OnPropertyChanged("TransferContent");
            }
        }

        /// <summary>
        /// ExecuteAction sets this to the button string that started a browse.
        /// TransferUpgradeSuccessful acts only when it equals "TransferFilesTransferReturn".
        /// </summary>
        public string TransferUpgradeEntryPoint { get; set; }

        private bool myTransferNoFilesYesSelection;
        /// <summary>
        /// This setter and the No setter keep the pair mutually exclusive: setting one stores the
        /// opposite in the other. Neither setter raises PropertyChanged.
        /// </summary>
        public bool TransferNoFilesYesSelection
        {
            get { return myTransferNoFilesYesSelection; }
            set
            {
                myTransferNoFilesYesSelection = value;
                myTransferNoFilesNoSelection = !value;
            }
        }

        private bool myTransferNoFilesNoSelection;
        public bool TransferNoFilesNoSelection
        {
            get { return myTransferNoFilesNoSelection; }
            set
            {
                myTransferNoFilesNoSelection = value;
                myTransferNoFilesYesSelection = !value;
            }
        }

        public string Title
        {
            get { return myTitle; }
            set
            {
                myTitle = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Stores the User selected transferable return File Info
        /// </summary>
        private TaxReturnFilterInfo myUserSelectedTransferFileFromGridView;
        /// <summary>
        /// Set by the grid binding. UserSelectedTransferReturn reads only its FullFileName, and
        /// does nothing while it is null.
        /// </summary>
        public TaxReturnFilterInfo UserSelectedTransferFileFromGridView
        {
            get
            {
                return myUserSelectedTransferFileFromGridView;
            }
            set
            {
                myUserSelectedTransferFileFromGridView = value;
                OnPropertyChanged("UserSelectedTransferFileFromGridView");
            }
        }

        /// <summary>
        /// Filled once in the default constructor. Its count drives UpdateState, and
        /// IsFileTransferable matches file names against the DisplayName of each entry.
        /// </summary>
        public ObservableCollection<ReturnInfo> ReturnInfo { get; set; }

        /// <summary>
        /// Gets or sets the report data.
        /// </summary>
        /// <value>The report data.</value>
        public TransferReportData ReportData { get; set; }

        private string myTransferReportDataBodyText;
        /// <summary>
        /// Gets or sets the body text for the 'Here's the info we could import' screen.
        /// </summary>
        /// <value>The transfer report data body text.</value>
        public string TransferReportDataBodyText
        {
            get { return myTransferReportDataBodyText; }
            set
            {
                myTransferReportDataBodyText = value;
                OnPropertyChanged("TransferReportDataBodyText");
            }
        }

        /// <summary>
        /// This is used during a 'transfer' that is known to be prior to W2_1099 automation.
        /// </summary>
        public string TransferFilename { get; set; }

        /// <summary>
        /// This is used for Assisted W2_1099 Automation. If this is true, we MUST NOT assume any importer style experience.
        /// We must recognize that the user has already entered data UP TO this point and that we are importing standard 'prior-to' items before
        /// consolidating the two sets.
        /// </summary>
        public bool Is1099W2
        {
            // Asks the EasyStep layer on every read, so the value is never cached. Anything other
            // than the exact string "kEPRC_True" counts as false.
            get { return EasyStepActions.Is1099W2(null, null, null) == "kEPRC_True"; }
        }

        public bool Is1040
        {
            // Evaluated fresh on every read in the same way. It gates the extra formats, the PDF
            // path and the prior-year status check.
            get { return EasyStepActions.Is1040() == "kEPRC_True"; }
        }


        /// <summary>
        /// ICommand wrapping the Next method
        /// </summary>
        private RelayCommand<string> myActionCommand;

        /// <summary>
        /// Command to Proceed with next.
        /// </summary>
        public System.Windows.Input.ICommand ActionCommand
        {
            // Created once, on first access, so every binding shares one command instance.
            get
            {
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>((o) => { ExecuteAction(o); });
                }
                return myActionCommand;
            }
        }

        /// <summary>
        /// Matches the button string against fixed values. The first match runs and returns, and an
        /// unknown string does nothing apart from the optional trace.
        /// </summary>
        private void ExecuteAction(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("Execute Action: {0}", param));
            }

            if (param == "TranferNoFilesBack")
            {
                // Back: Tranfer No Files back
                IInterview interview = Ioc.Resolve<IInterview>();
                interview.SetUserControlResultCode(1004);
                return;
            }
            // When Yes is selected, continuing opens the browse dialog and stays on this screen.
            // When No is selected, it hands back code 1008, the same code the continue branches
            // below use.
            if (param == "TransferNoFilesContinue")
            {
                if (TransferNoFilesYesSelection)
                {
                    TransferUpgradeEntryPoint = param;
                    TransferNoFilesBrowse();
                    return;
                }
                else
                {
                    // Continue: Transfer No Files Skip Transfer Request
                    IInterview interview = Ioc.Resolve<IInterview>();
                    interview.SetUserControlResultCode(1008);
                }
                return;
            }
            // All three back buttons hand the interview the same code, 1004.
            if ((param == "TransferReportBack")
                || (param == "TransferFilesBack")
                || (param == "TransferReportDataBack"))
            {
                // Back: Transfer Report back
                IInterview interview = Ioc.Resolve<IInterview>();
                interview.SetUserControlResultCode(1004);
                return;
            }
            // These continue buttons stop the background scan for returns before leaving, as the
            // transfer button below also does.
            if ((param == "TransferReportContinue")
                || (param == "TransferFilesSkipTransfer")
                || (param == "TransferReportDataContinue"))
            {
                // Continue: Transfer Report Continue
                Ioc.Resolve<ITaxReturnService>().EndScanForTransferableReturns();
                IInterview interview = Ioc.Resolve<IInterview>();
                interview.SetUserControlResultCode(1008);
                return;
            }

            // The scan is stopped before the transfer, so the return list no longer changes while
            // the selected file is read.
            if (param == "TransferFilesTransferReturn")
            {
                // Transfer Return: Stop searching and go to the next screen
                Ioc.Resolve<ITaxReturnService>().EndScanForTransferableReturns();
                UserSelectedTransferReturn();
                return;
            }
            if (param == "TransferFindTaxFile")
            {
                // Recording the entry point tells TransferUpgradeSuccessful that a browsed file,
                // not the grid selection, was chosen.
                TransferUpgradeEntryPoint = param;
                BrowseAndTransferReturn();
                return;
            }
            if (param == "TransferUpgradeSuccessful")
            {
                TransferUpgradeSuccessful();
                return;
            }

            // Each help button opens a fixed topic. The first two use keyword lookup with true as
            // the last argument, and the other two use XFlag lookup with false.
            if (param == "WhatIsPDFPONHelp")
            {
                HelpService.Instance.DisplayHelp(HelpType.Keyword, "nimport17", true);
                return;
            }
            if (param == "TransferExplainThisPONHelp")
            {
                HelpService.Instance.DisplayHelp(HelpType.Keyword, "nimport27", true);
                return;
            }
            if (param == "UseDiffComputerExplainThisPONHelp")
            {
                HelpService.Instance.DisplayHelp(HelpType.XFlag, "401-transfer-different-computer", false);
                return;
            }
            if (param == "UseTTLastYearExplainThisPONHelp")
            {
                HelpService.Instance.DisplayHelp(HelpType.XFlag, "scr30553", false);
                return;
            }
        }

        /// <summary>
        /// Double click for trasfering Tax Return
        /// </summary>
        private RelayCommand<TaxReturnFilterInfo> myTransferReturnCommand;
        /// <summary>
        /// Transfer Return Command
        /// </summary>
        public System.Windows.Input.ICommand TransferReturnCommand
        {
            get
            {
                if (myTransferReturnCommand == null)
                {
                    myTransferReturnCommand = new RelayCommand<TaxReturnFilterInfo>((o) => { ExecuteTransferReturnCommand(o); });
                }
                return myTransferReturnCommand;
            }
        }

        /// <summary>
        /// A null parameter, such as a double-click on an empty grid row, is ignored.
        /// </summary>
        private void ExecuteTransferReturnCommand(TaxReturnFilterInfo param)
        {
            if (param == null)
                return;

            TransferReturn(param.FullFileName);
        }

        /// <summary>
        /// Used to browse for a Prior Year Tax file and transfer its data.
        /// </summary>
        /// <returns></returns>
        public string BrowseForFile()
        {
            // Returns the chosen path, or "" when the dialog returns null, returns anything other
            // than OK, or returns an empty name. Callers test for length 0 rather than null.
            OpenFileDialog dialog = new OpenFileDialog();

            // The same string serves as DefaultExt and as Filter, so the configured value must
            // already be in filter syntax.
            string fileExtension = GetDefaultExtension();

            // After a successful transfer, TransferReturn stores the transferred file's path here.
            dialog.InitialDirectory = TaxReturnUseCaseController.DefaultDirectory;
            dialog.DefaultExt = fileExtension;
            dialog.Filter = fileExtension;
            dialog.Title = UserPrompts.OpenDialogTitle;
            dialog.SupportMultiDottedExtensions = true;
            dialog.ValidateNames = true;

            CommonDialogPromptProxy commonDialogProxy = new CommonDialogPromptProxy(dialog);

            // The dialog is shown through the command mediator rather than directly. The object it
            // returns is cast to the WinForms DialogResult type.
            object dialogResult = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", commonDialogProxy, new EventArgs());
            if (dialogResult != null && DialogResult.OK == (DialogResult)dialogResult)
            {
                if (dialog.FileName.Length > 0)
                    return dialog.FileName;
            }

            return "";
        }

        /// <summary>
        /// Picks the configuration key in priority order: the W2/1099 case first, then PDF when it
        /// is supported and the search ended with no files, and otherwise the default. Each key
        /// falls back to UserPrompts.DefaultTransferExtension when it is missing.
        /// </summary>
        internal string GetDefaultExtension()
        {
            string fileExtension = string.Empty;

            IBaseConfiguration wntaConfig = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (Is1099W2)
            {
                fileExtension = wntaConfig.GetString("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.W21099TransferExtension", UserPrompts.DefaultTransferExtension);
            }
            else if (isPDFTransferSupported == true && SearchResults == TaxFileSearchResults.SearchEndedNoFilesFound)
            {
                fileExtension = wntaConfig.GetString("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.PDFImportScreenFileTransferExtension", UserPrompts.DefaultTransferExtension);
            }
            else
            {
                fileExtension = wntaConfig.GetString("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.DefaultTransferExtension", UserPrompts.DefaultTransferExtension);
            }

            // Config values are HTML-decoded before use as a dialog filter, so stored entities
            // such as "&amp;" become literal characters.
            fileExtension = WebUtility.HtmlDecode(fileExtension);
            return fileExtension;
        }

        /// <summary>
        /// Reached from "TransferNoFilesContinue" when Yes is selected, and runs the same browse as
        /// "TransferFindTaxFile".
        /// </summary>
        internal void TransferNoFilesBrowse()
        {
            BrowseAndTransferReturn();
        }

        /// <summary>
        /// Cancelling the dialog gives "", so no transfer is attempted.
        /// </summary>
        public void BrowseAndTransferReturn()
        {
            string filename = BrowseForFile();
            if (filename.Length > 0)
            {
                TransferReturn(filename);
            }
        }

        /// <summary>
        /// Transfer the user selected tax return
        /// </summary>
        /// <returns></returns>
        private void UserSelectedTransferReturn()
        {
            // Reached from the transfer button and from TransferUpgradeSuccessful. Nothing happens
            // if no grid row is selected.
            if (UserSelectedTransferFileFromGridView != null)
            {
                TransferReturn(UserSelectedTransferFileFromGridView.FullFileName);
            }
        }

        /// <summary>
        /// Calls the default TransferReturn(file)
        /// </summary>
        /// <param name="file">string: file name to transfer</param>
        /// <param name="credentials">AuthenticationCredentialsData</param>
        public void PerformAutoTransfer(string file, AuthenticationCredentialsData credentials)
        {
            // Unlike TransferReturn(file), this path skips the pump call and the credential check,
            // and uses the credentials as given.
            TransferReturn(file, credentials);
        }

        /// <summary>
        /// Attempts to transfer the specified return.
        /// </summary>
        /// <param name="file">The return's file.</param>
        private void TransferReturn(string file)
        {
            //If the user tried to import certain files
            //and then pressed "Continue" then the application would just sit there.
            //Other imports worked correctly, most likely due to Application.DoEvents();
            Application.DoEvents();

            // Starts with empty credentials. TransferFileCredentials may replace them through the
            // ref parameter when the file asks for a password.
            AuthenticationCredentialsData transferFileCredentials = new AuthenticationCredentialsData();
            // A false result means the user cancelled the password prompt, so no transfer is
            // attempted and no metric is sent.
            if (!TransferFileCredentials(file, ref transferFileCredentials))
            {
                return;
            }

            TransferReturn(file, transferFileCredentials);
        }

        /// <summary>
        /// Every exit passes through the finally block. A metric is sent and the progress display
        /// is cleared even after the path-character alert or a failed import. Only
        /// ServiceOperationException is caught; any other exception propagates after the finally
        /// runs.
        /// </summary>
        private void TransferReturn(string file, AuthenticationCredentialsData credentials)
        {
            bool success = false;

            try
            {
                if (Logger.Instance().IsTraceEnabled())
                {
                    Logger.Instance().Trace(string.Format("User wants to transfer file: {0}", file));
                }

                // PDF import is taken only for a 1040 return with PDF enabled and a ".pdf"
                // extension in any case; other cases use the normal reader below.
                if (Is1040 && isPDFTransferSupported && string.Compare(Path.GetExtension(file), ".pdf", true) == 0)
                {
                    IImportService importService = Ioc.Resolve<IImportService>();
                    // A false result from ImportPDF leaves success false and shows no screen, so
                    // the user stays on the current screen.
                    if (importService.ImportPDF(file))
                    {
                        success = isPDFTransfer = true;
                        ShowTransferProgressUserControl();
                    }
                }
                else
                {
                    // TT Update:  We need to stop encoding FULLTEXTPATH that contain intentionally unsupported characters.
                    // Rather target characters that are NOT in the first 128 characters of the Ansi byte stream.

                    int maxAnsiCharValue = 128;
                    // Any path character outside the first 128 stops the transfer with an alert
                    // before reading starts.
                    if (file.ToCharArray().Any(c => c >= maxAnsiCharValue))
                    {
                        // For example, a path holding 'é' (code 233) triggers this alert. The
                        // finally block then still records a failed transfer.
                        string message = string.Format(UserPrompts.TransferFailedPathContainsBadCharacters, file);
                        AlertEventArgs args = new AlertEventArgs(message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, args);
                        return;
                    }

                    // Shows a progress message while the file is read. An empty ProgressEventArgs,
                    // published on success and again in finally, clears it.
                    UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, new ProgressEventArgs("transfer", "Reading Your Return..."));
                    success = TaxReturnPresenter.TransferReturn(file, credentials);

                    if (success)
                    {
                        UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, new ProgressEventArgs());

                        // Stores the file's full path, which BrowseForFile uses as the next
                        // initial directory.
                        TaxReturnUseCaseController.DefaultDirectory = file;
                        // UI needs to move on if this is W2_1099
                        if (Is1099W2)
                        {
                            // Continue: Transfer Successful
                            IInterview interview = Ioc.Resolve<IInterview>();
                            interview.SetUserControlResultCode(1008);
                        }
                        else
                        {
                            ShowTransferProgressUserControl();
                        }

                        // Runs after the next screen is chosen. It queries status only for a 1040
                        // return and a ".tax2014" file.
                        GuardPYStatusUpdate(file);

                        Application.DoEvents();

                        // The pump call above lets pending UI work run before the schema
                        // information is updated.
                        ApplicationUtils.UpdateIRSSchemaInformation();
                    }
                }
            }
            catch (ServiceOperationException e)
            {
                // The failure is logged and shown with the file name. success stays false for the
                // metric.
                Logger.Instance().Error(e);
                HandleTransferException.DisplayErrorMessage(file, UserPrompts.TransferFailed);
            }
            finally
            {
                SendTransferYOYMetrics(file, success);
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, new ProgressEventArgs());
            }
        }

        /// <summary>
        /// Sends metric event for transfer YOY file
        /// </summary>
        internal void SendTransferYOYMetrics(string file, bool isTransfered)
        {
            // A file with no extension sends no metric at all.
            string fileExtension = Path.GetExtension(file);
            if (!string.IsNullOrEmpty(fileExtension))
            {
                Dictionary<string, string> yoyTransferDimensions = new Dictionary<string, string>();

                // The tests run in order and ignore case. For example, "R.TA4" matches ".ta4" and
                // "R.T14" matches ".t14". ".tax2014" and any unrecognized extension, such as
                // ".txt", fall through to the last label.
                if (string.Compare(fileExtension, m_taxActFileExt, true) == 0)
                {
                    yoyTransferDimensions["ImportFrom"] = "TaxAct";
                }
                else if (string.Compare(fileExtension, m_taxCutFileExt, true) == 0)
                {
                    yoyTransferDimensions["ImportFrom"] = "TaxCut";
                }
                else if (string.Compare(fileExtension, ".pdf", true) == 0)
                {
                    yoyTransferDimensions["ImportFrom"] = "PDF";
                }
                else
                {
                    yoyTransferDimensions["ImportFrom"] = "TurboTax";
                }

                yoyTransferDimensions["Success"] = (isTransfered ? "True" : "False");

                // Fire YOY transfer metric event
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("ImportPriorYearReturn", yoyTransferDimensions));
                // Unlike the tests above, this comparison is case-sensitive. "R.TAX2014" is
                // labelled as the default format above but fires no return-user metric.
                if (isTransfered && (fileExtension == string.Format(".tax{0}", LY4Digit)))
                {
                    // Fire PY return user metric event
                    CustomerType customerType = ApplicationUtils.IdentifyCustomerType();
                    // The return-user event is sent only for a new customer, and always with an
                    // empty dimension set.
                    if (customerType == CustomerType.NewCustomer)
                    {
                        Dictionary<string, string> returnUserDimensions = new Dictionary<string, string>();

                        UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("PY_ReturnUser", returnUserDimensions));
                    }
                }
            }
        }

        /// <summary>
        /// if the file is a prior year TurboTax file, display PY PON Status
        /// </summary>
        /// <param name="path"></param>
        internal void GuardPYStatusUpdate(string path)
        {
            // An exact, case-sensitive match against ".tax2014". The status query also requires a
            // 1040 return.
            bool isPYFile = (Path.GetExtension(path) == string.Format(".tax{0}", LY4Digit));
            if (Is1040)
            {
                if (isPYFile)
                {
                    GetPYStatusUpdate();
                }
            }
        }

        /// <summary>
        /// Get Previous Year EFile Status
        /// </summary>
        internal void GetPYStatusUpdate()
        {
            ElectronicFilingStatus.GetPYEFileStatus();
        }

        /// <summary>
        /// Returns false only when the prompt is shown and comes back with a non-null result other
        /// than true. Every other outcome returns true with the credentials unchanged: no prompt
        /// needed, a null prompt result, or a missing file, which is logged.
        /// </summary>
        internal bool TransferFileCredentials(string transferFile, ref AuthenticationCredentialsData credentials)
        {
            bool credentialsObtained = true;
            try
            {
                IFileProtectionService fileProtectionService = FileProtectionService.Instance;
                if (fileProtectionService.Authenticate(transferFile, credentials) == AuthenticationResultCode.RequiresUserAttention)
                {
                    // The prompt view model holds the entered credentials, which are copied back
                    // only when the user accepts.
                    PromptForCredentialsViewModel vm = new PromptForCredentialsViewModel(transferFile, credentials);
                    PromptForCredentialsView dialog = new PromptForCredentialsView(vm);

                    WpfDialogPromptProxy dialogProxy = new WpfDialogPromptProxy(dialog);
                    object hdlgReturn = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", dialogProxy, new EventArgs());

                    if (hdlgReturn != null)
                    {
                        bool? accepted = (bool?)hdlgReturn;
                        // A bool? cast of the prompt result. false and null values both count as
                        // cancel.
                        if (accepted == true)
                        {
                            credentials = vm.Credentials;
                        }
                        else
                        {
                            // User decided to cancel
                            credentialsObtained = false;
                        }
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                Logger.Instance().Error(e);
            }

            return credentialsObtained;
        }

        /// <summary>
        /// This is the handler that is fired by the WTT engine when the following conditions have occurred:
        /// 1.  A user has spawned the Year End process.
        /// 2.  A Return has been created.
        /// 3.  Prior Year data is expected based on the files extension.
        /// </summary>
        internal void TaxReturnProjectCreatedHandler(object sender, EventArgs args)
        {
            // Events with other argument types, or with no file name, are ignored.
            TaxReturnCreatedEventArgs projectArgs = args as TaxReturnCreatedEventArgs;
            // check to see if the file is transferable => if no, then do nothing
            if (projectArgs != null && !string.IsNullOrEmpty(projectArgs.TransferFilename) && IsFileTransferable(projectArgs.TransferFilename))
            {
                // Stored before the screen switch so the YOY file screen can read it.
                TransferFilename = projectArgs.TransferFilename;
                ShowTransferYOYFileUserControl();
            }
        }

        /// <summary>
        /// Check if the trm file is transferable
        /// </summary>
        /// <returns></returns>
        private bool IsFileTransferable(string trmFilename)
        {
            // Matches the file's base name against each return's DisplayName, ignoring case. For
            // example, "C:\R\Smith.Joint.tax2014" gives "Smith", because the name is cut at the
            // last backslash and then at the first dot. Only backslashes count as separators. The
            // result is false when the list is empty or the name is null or empty.
            bool transferable = false;
            if (ReturnInfo.Count > 0 && !string.IsNullOrEmpty(trmFilename))
            {
                string[] fileNameSplit;
                string fileName;
                string[] extSplit;
                string fileNameWithoutExt;

                foreach (ReturnInfo info in ReturnInfo)
                {
                    fileNameSplit = trmFilename.Split(new Char[] { '\\' });
                    fileName = fileNameSplit.Last<string>();
                    extSplit = fileName.Split(new Char[] { '.' });
                    fileNameWithoutExt = extSplit.First<string>();

                    // Entries with a null DisplayName are skipped rather than failing the
                    // comparison.
                    if (info.DisplayName != null && info.DisplayName.ToLower().Equals(fileNameWithoutExt.ToLower()))
                    {
                        transferable = true;
                        break;
                    }
                }
            }

            return transferable;
        }

        /// <summary>
        /// Shows the first page in this workflow.
        /// </summary>
        internal void ShowTransferFilesUserControl()
        {
            // A control declared in configuration takes priority. The built-in control is used
            // when configuration yields nothing usable.
            UserControl control = GetTransferUserControl("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.TransferFilesXamlKey", "Individual Tax Transfer Screen");

            if (control == null)
            {
                control = new WpfTransferFilesUserControl();
            }

            TransferContent = control;
            Logger.Instance().Trace("ShowTransferFilesUserControl() -- done");
        }

        /// <summary>
        /// Returns null in three cases: the declared object is not a UserControl, or either of the
        /// two caught configuration exceptions occurs. Other exceptions reach the caller.
        /// screenName is used only in the log text.
        /// </summary>
        private UserControl GetTransferUserControl(string taxReturnConstantKey, string screenName)
        {
            UserControl control = null;

            try
            {
                control = DeclaredBuilder.ObjectFromConfig(ConfigConst.WntaConfiguration, taxReturnConstantKey) as UserControl;
            }
            catch (ConfigModuleException configModuleException)
            {
                Logger.Instance().Error("Failed to Hydrate Transfer File User Control; reverting to " + screenName);
                Logger.Instance().Error(configModuleException);
            }
            catch (DeclaredObjectModelException declaredObjectModelException)
            {
                Logger.Instance().Error("Failed to Hydrate Transfer File Control; reverting to " + screenName);
                Logger.Instance().Error(declaredObjectModelException);
            }

            return control;
        }

        internal void ShowTransferProgressUserControl()
        {
            // A configured control that does not implement ITaxReturnProgress also falls back to
            // the built-in control.
            ITaxReturnProgress control = GetTransferUserControl("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.TransferProgressXamlKey", "Individual Tax Progress Screen") as ITaxReturnProgress;

            if (control == null)
            {
                control = new WpfTransferProgressUserControl();
            }

            // Must be set before the screen is shown, so the progress control knows which import
            // ran.
            control.PDFTransfer = isPDFTransfer;
            TransferContent = control;
            Logger.Instance().Trace("ShowTransferProgressUserControl() -- done");
        }

        /// <summary>
        /// this will get called after the transfer progress has finished - eith error or complete
        /// </summary>
        public void TransferProgressCompleted()
        {
            // Calculations finish before any branch runs, so the report and the interview both see
            // computed data.
            TaxReturnPresenter.CompleteCalculations();
            if (isPDFTransfer)
            {
                // PDF Transfer onto Willow or Zaxxon
                IInterview interview = Ioc.Resolve<IInterview>();
                interview.SetUserControlResultCode(1008);
            }
            else
            {
                // If the service cannot be resolved or has no active project, no report screen is
                // shown and the current content stays.
                ITaxDataModelService dataModelService = Ioc.TryResolve<ITaxDataModelService>();
                if (dataModelService != null && dataModelService.ActiveTaxReturnProject != null)
                {
                    ReportData = TaxReturnPresenter.TransferReport;
                    // An empty report shows the plain report screen. A report with data shows the
                    // screen listing what was imported.
                    if (ReportData.IsEmpty())
                    {
                        ShowTransferReportUserControl();
                    }
                    else
                    {
                        ShowTransferReportDataUserControl();
                    }
                }
            }
        }

        internal void ShowTransferReportUserControl()
        {
            UserControl control = GetTransferUserControl("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.TransferReportXamlKey", "Individual Transfer Report Screen");

            if (control == null)
            {
                control = new WpfTransferReportUserControl();
            }

            TransferContent = control;
            Logger.Instance().Trace("ShowTransferReportUserControl() -- done");
        }

        internal void ShowTransferReportDataUserControl()
        {
            UserControl control = GetTransferUserControl("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.TransferReportDataXamlKey", "Individual Transfer Report Data Screen");

            if (control == null)
            {
                control = new WpfTransferReportDataUserControl();
            }

            TransferContent = control;
            Logger.Instance().Trace("ShowTransferReportDataUserControl() -- done");
        }

        /// <summary>
        /// Transfer Upgrade Return popup success
        /// </summary>
        internal void TransferUpgradeSuccessful()
        {
            // Re-use the existing TransferReturn method
            if (TransferUpgradeEntryPoint == "TransferFilesTransferReturn")
            {
                // Repeats the grid-selection transfer, so it needs
                // UserSelectedTransferFileFromGridView to still be set.
                UserSelectedTransferReturn();
            }
        }

        /// <summary>
        /// Shows the YOY file control.
        /// </summary>
        internal void ShowTransferYOYFileUserControl()
        {
            // Always uses the built-in control. No configuration lookup is made here, unlike the
            // other screens.
            TransferContent = new WpfTransferYOYFileUserControl();
        }
    }
}
