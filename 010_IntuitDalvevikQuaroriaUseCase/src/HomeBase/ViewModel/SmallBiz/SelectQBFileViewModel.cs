/*
 * Lists the QuickBooks company files reported by the import service's connector, lets the user
 * pick one or browse for one, then connects to the chosen file and moves on to the entity-type
 * confirmation screen if its tax form is supported. The constructor fills the collection and
 * preselects its first entry. SelectedCompanyFile drives AutoSelectedFileConfirmed, and
 * IsSingleQBFileFound drives the title. Continue connects and stores the connector's current
 * company info in the shared LeadByQB context, which NavigateToConfirmEntityType reads after
 * disconnecting. Back and Skip also disconnect before handing off to the base class, so no
 * connection stays open when the screen is left.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Quaroria.Service.Import;
    using Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks;
    using Intuit.Dalvevik.Quaroria.UseCase.Commands;

    using MessageBox = System.Windows.Forms.MessageBox;

    /// <summary>
    /// View Model for 'Select Your QuickBooks File' Screen For Small Biz and Self Employed
    /// </summary>
    public class SelectQBFileViewModel : LeadByQBBaseViewModel
    {
        private ObservableCollection<CompanyInfo> myQBCompanyFileCollection = new ObservableCollection<CompanyInfo>();
        private IQBConnector myQbConnector = null;
        private IImportService myImportSvc = null;
        private CompanyInfo mySelectedCompanyFile = null;
        private bool myIsSingleQBFileFound = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectQBFileViewModel"/> class.
        /// </summary>
        public SelectQBFileViewModel()
        {
            myImportSvc = Ioc.TryResolve<IImportService>();
            // The base ExecuteBrowseFilesCommand calls this strategy to get the path the user
            // picks.
            BrowseFileStrategy = new BrowseAndSelectQBFile();

            myQbConnector = myImportSvc.QBConnector;
            if (myQbConnector != null)
            {
                IList<CompanyInfo> qbFileList = myQbConnector.GetCompanies();
                if (qbFileList != null && qbFileList.Count > 0)
                {
                    foreach (CompanyInfo qbFile in qbFileList)
                    {
                        QBCompanyFileCollection.Add(qbFile);
                    }

                    if (QBCompanyFileCollection.Count >= 1)
                    {
                        // Preselecting the first entry makes AutoSelectedFileConfirmed start out
                        // true whenever at least one company file was found.
                        SelectedCompanyFile = QBCompanyFileCollection.First();
                    }
                }
            }

            // This is evaluated outside the connector check, so zero files or several files both
            // give false and the plural title; only exactly one file gives true.
            IsSingleQBFileFound = (QBCompanyFileCollection.Count == 1);
        }

        /// <summary>
        /// Gets or sets the Q B company file collection.
        /// </summary>
        public ObservableCollection<CompanyInfo> QBCompanyFileCollection
        {
            get { return myQBCompanyFileCollection; }
            set { myQBCompanyFileCollection = value; }
        }

        /// <summary>
        /// Gets or sets the selected company file.
        /// </summary>
        public CompanyInfo SelectedCompanyFile
        {
            get { return mySelectedCompanyFile; }

            set
            {
                mySelectedCompanyFile = value;
                OnPropertyChanged("SelectedCompanyFile");
                // AutoSelectedFileConfirmed is derived from SelectedCompanyFile, so bound controls
                // must be told it changed too.
                OnPropertyChanged("AutoSelectedFileConfirmed");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [single QB file found].
        /// </summary>
        public bool IsSingleQBFileFound
        {
            get { return myIsSingleQBFileFound; }

            set
            {
                myIsSingleQBFileFound = value;
                OnPropertyChanged("IsSingleQBFileFound");
                // SelectQBFileTitle is computed from this flag, so its binding is refreshed here.
                OnPropertyChanged("SelectQBFileTitle");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto selected file confirmed].
        /// </summary>
        public bool AutoSelectedFileConfirmed
        {
            get { return (SelectedCompanyFile != null); }
            set
            {
                // Setting false clears the selection. Setting true with nothing selected reselects
                // the first entry. Setting true on an empty collection leaves the selection null,
                // so the getter still returns false.
                if (value == false && SelectedCompanyFile != null)
                {
                    SelectedCompanyFile = null;
                }
                else if (value == true && SelectedCompanyFile == null && QBCompanyFileCollection.Count >= 1)
                {
                    SelectedCompanyFile = QBCompanyFileCollection.First();
                }
            }
        }

        /// <summary>
        /// Gets the select Q B file title.
        /// </summary>
        public string SelectQBFileTitle
        {
            get { return IsSingleQBFileFound ? "Is This the Company File You Want to Import?" : "Which Company File Do You Want to Import?"; }
        }        
                                
        /// <summary>
        /// Executes continue command.
        /// </summary>
        protected override void ExecuteContinueCommand()
        {
            Logger.Instance().Trace("Continue from 'Select Your QB File' Screen");
            if (SelectedCompanyFile != null)
            {
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, new ProgressEventArgs("connecttoqb", string.Format("Reading {0} ...", SelectedCompanyFile.FileName)));

                // Only Success moves the flow forward; any other status leaves the user on this
                // screen with the selection unchanged.
                QBConnectStatus connectStatus = myImportSvc.ConnectToQuickBooks(myQbConnector, SelectedCompanyFile.FilePath);
                if (connectStatus == QBConnectStatus.Success)
                {
                    // The company info must be stored before navigating, because
                    // NavigateToConfirmEntityType disconnects first and then reads it from the
                    // context rather than from the connector.
                    myImportSvc.LeadByQBContext.SelectedCompanyInfo = myQbConnector.CurrentCompanyInfo;                    
                    NavigateToConfirmEntityType();
                }
            }
            else
            {
                QBImportUtil.ReportError("Select 'Find QuickBooks file' and select the QuickBooks company file you want to import.");
            }
        }

        /// <summary>
        /// Navigates to confirm entity type.
        /// </summary>
        private void NavigateToConfirmEntityType()
        {
            // The connection is closed before the screen changes; everything needed afterwards
            // comes from the stored context.
            DisconnectFromQB();

            CompanyInfo companyInfo = myImportSvc.LeadByQBContext.SelectedCompanyInfo;
            if (companyInfo != null)
            {
                // The trimmed tax form string is classified by substring. For example, "Form
                // 1120S" lowercases to contain "1120s", so it maps to Form1120S. That test runs
                // before the plain "1120" test, so an S corporation is not taken for a 1120.
                // Unrecognized text yields FormNone, which falls to the default branch.
                TaxFormType formType = GetTaxFormType(companyInfo.TaxForm.Trim());

                switch (formType)
                {
                    case TaxFormType.Form1065:
                    case TaxFormType.Form1120S:
                    case TaxFormType.Form1120:
                    case TaxFormType.Form1041:
                    case TaxFormType.FormOther:
                        ActivateTRMViewEventArgs e = new ActivateTRMViewEventArgs(TRMView.ConfirmEntityType);
                        ActivateTRMView(this, e);
                        break;
                    // FormNone is the only value GetTaxFormType returns that reaches this branch,
                    // so the alert covers every tax form string that no substring test matched.
                    default:
                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, new AlertEventArgs("It looks like your QuickBooks company file is set to a tax form that we can't import. Please update your 'Income Tax Form Used' in your QuickBooks file under 'Company Information' before importing.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
                        Logger.Instance().Error(string.Format("NavigateToConfirmEntityType : Unsupported Tax Form Encountered : {0}", formType.ToString()));
                        break;
                }
            }
        }

        /// <summary>
        /// Executes the browse files command.
        /// </summary>
        protected override void ExecuteBrowseFilesCommand()
        {
            base.ExecuteBrowseFilesCommand();

            if (!string.IsNullOrEmpty(UserSelectedFileName))
            {
                CompanyInfo companyInfo = this.GetCompanyInfo(UserSelectedFileName);
                if (companyInfo != null)
                {
                    // The browsed file goes to the top of the list. The single-file flag is
                    // recomputed from the new count; for example, one found file plus the browsed
                    // one gives 2, so the flag becomes false.
                    QBCompanyFileCollection.Insert(0, companyInfo);
                    this.SelectedCompanyFile = companyInfo;
                    this.IsSingleQBFileFound = (QBCompanyFileCollection.Count == 1);

                    // Browsing doubles as confirmation: a valid pick immediately connects and
                    // navigates without a second click.
                    ExecuteContinueCommand();
                }
                else
                {
                    QBImportUtil.ReportError("Please select a QuickBooks file (.QBW).");
                }
            }
        }

        /// <summary>
        /// Gets the company info.
        /// </summary>
        /// <param name="fileNameWithPath">The file name with path.</param>
        /// <returns> complete information regarding selected company</returns>
        private CompanyInfo GetCompanyInfo(string fileNameWithPath)
        {
            CompanyInfo companyInfo = null;

            FileInfo fileInfo = new FileInfo(fileNameWithPath);
            // A path that does not exist returns null, which makes the caller show the .QBW
            // prompt.
            if (fileInfo.Exists)
            {
                // The extension is compared in lowercase, so ".QBW" and ".qbw" are both accepted,
                // as is ".qba". Any other extension returns null.
                if (fileInfo.Extension.ToLower() == ".qbw" || fileInfo.Extension.ToLower() == ".qba")
                {
                    companyInfo = new CompanyInfo() { FileName = fileInfo.Name, FileLocation = fileInfo.DirectoryName, FilePath = fileInfo.FullName, LastModifiedDate = fileInfo.LastWriteTime };
                }
            }

            return companyInfo;
        }

        /// <summary>
        /// Executes the skip command.
        /// </summary>
        protected override void ExecuteSkipCommand()
        {
            // The connection is closed before the base class clears the QuickBooks import flag and
            // navigates to group selection.
            DisconnectFromQB();
            base.ExecuteSkipCommand();
        }

        /// <summary>
        /// Executes the back command.
        /// </summary>
        protected override void ExecuteBackCommand()
        {
            // The connection is closed before the base class pops back to the previous view.
            DisconnectFromQB();
            base.ExecuteBackCommand();
        }

        /// <summary>
        /// Closes connection to QB company file
        /// </summary>
        private void DisconnectFromQB()
        {
            // Disconnect is skipped when there is no connector or the connection is already
            // closed, so every exit path can call this regardless of the connection's state.
            if (myQbConnector != null && myQbConnector.IsConnectionOpen)
            {
                myQbConnector.Disconnect();
            }
        }
    }
}
