namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

    /// <summary>
    /// View Model for Select Transfer File View For Small Biz and Self Employed
    /// </summary>
    public class SelectTransferFileViewModel : LeadByQBBaseViewModel
    {
        /// <summary>
        /// Control display constants
        /// </summary>
        private const string Form1065 = "Form 1065";
        private const string Form1120S = "Form 1120S";
        private const string Form1120 = "Form 1120";
        private const string Form1041 = "Form 1041";

        private ObservableCollection<TransferFileInfo> myReturnInfoCollection = new ObservableCollection<TransferFileInfo>();
        private TransferFileInfo myUserSelectedTransferFileFromList = null;
        private bool myIsSingleTransferFileFound = false;

        // Command
        private RelayCommand<TransferFileInfo> myTransferReturnCommand = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTransferFileViewModel"/> class.
        /// </summary>
        public SelectTransferFileViewModel()
        {
            ITaxReturnService taxReturnService = Ioc.TryResolve<ITaxReturnService>();
            if (taxReturnService != null)
            {
                // pull available transferable biz returns from LY folder
                var srcReturns = taxReturnService.TransferableBizReturns;
                foreach (var srcRtn in srcReturns)
                {
                    // srcRtn.FileName is passed as the path; the display name is taken from it
                    // later.
                    ReturnInfoCollection.Add(new TransferFileInfo(srcRtn.FileName, GetTaxFormString(srcRtn.TemplateId)));
                }
            }

            BrowseFileStrategy = new BrowseAndSelectTransferFile();

            // preselect item in file chooser.
            if (ReturnInfoCollection.Count >= 1)
            {
                // The first return is preselected, so Transfer can run without the user picking
                // one.
                UserSelectedTransferFileFromList = ReturnInfoCollection.First();
            }

            IsSingleTransferFileFound = (ReturnInfoCollection.Count == 1);
        }

        /// <summary>
        /// Gets or sets the transfer file selected from the list.
        /// </summary>
        public TransferFileInfo UserSelectedTransferFileFromList
        {
            get { return myUserSelectedTransferFileFromList; }
            set
            {
                myUserSelectedTransferFileFromList = value;
                OnPropertyChanged("UserSelectedTransferFileFromList");
            }
        }

        /// <summary>
        /// Gets the transfer file info collection.
        /// </summary>
        public ObservableCollection<TransferFileInfo> ReturnInfoCollection
        {
            get { return myReturnInfoCollection; }
            set { myReturnInfoCollection = value; }
        }
       
        /// <summary>
        /// Gets or sets a value indicating whether [single transfer file found].
        /// </summary>
        public bool IsSingleTransferFileFound
        {
            get { return myIsSingleTransferFileFound; }

            set
            {
                myIsSingleTransferFileFound = value;
                OnPropertyChanged("IsSingleTransferFileFound");
            }
        }

        /// <summary>
        /// Gets the transfer return command.
        /// </summary>
        public ICommand TransferReturnCommand
        {
            get
            {
                if (myTransferReturnCommand == null)
                {
                    myTransferReturnCommand = new RelayCommand<TransferFileInfo>((o) =>
                        {
                            ExecuteTransferReturnCommand(o);
                        });
                }

                return myTransferReturnCommand;
            }
        }

        /// <summary>
        /// Executes the transfer return command.
        /// </summary>
        private void ExecuteTransferReturnCommand(TransferFileInfo param)
        {
            // A null parameter comes from a command invoked with no list item, and is ignored.
            if (param == null)
            {
                return;
            }

            TransferHelper helper = new TransferHelper();
            helper.DoTransfer(param.FilePath);
        }

        /// <summary>
        /// Executes the browse files command.
        /// </summary>
        protected override void ExecuteBrowseFilesCommand()
        {
            base.ExecuteBrowseFilesCommand();

            if (!string.IsNullOrEmpty(UserSelectedFileName))
            {
                TransferHelper helper = new TransferHelper();
                // An empty name means the dialog was cancelled, so no transfer is attempted.
                helper.DoTransfer(UserSelectedFileName);
            }
        }

        /// <summary>
        /// Executes the skip command.
        /// </summary>
        protected override void ExecuteSkipCommand()
        {
            IDictionary<string, string> metric = new Dictionary<string, string>();
            // Records how many transferable returns were offered before the user chose to skip.
            metric["NumOfTxfrFilesFound"] = this.ReturnInfoCollection.Count.ToString();
            MetricsAggregatorEventArgs e = new MetricsAggregatorEventArgs("LBQ.SkipTransfer", metric);
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, e);

            Logger.Instance().Trace("Continue Without Transfer from 'Select Transfer File View Model'");
            // Skipping goes on to the company-file import screen, not to group selection like the
            // base class does.
            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(TRMView.StartLeadByQB);
            ActivateTRMView(this, args);
        }                

        /// <summary>
        /// Helper function to get tax form string based on formset template id
        /// </summary>
        /// <param name="templateId">formset template id</param>
        /// <returns>tax form string</returns>
        private string GetTaxFormString(string templateId)
        {
            // FormOther and FormNone stay "Unknown". This label is not empty, so the transfer
            // button still shows.
            string taxForm = "Unknown";
            TaxFormType formType = GetTaxFormType(templateId);
            switch (formType)
            {
                case TaxFormType.Form1065:
                    taxForm = Form1065;
                    break;                
                case TaxFormType.Form1120S:
                    taxForm = Form1120S;
                    break;
                case TaxFormType.Form1120:
                    taxForm = Form1120;
                    break;
                case TaxFormType.Form1041:
                    taxForm = Form1041;
                    break;
                
                case TaxFormType.FormOther:
                case TaxFormType.FormNone:
                default:
                    break;
            }

            return taxForm;
        }
    }

    /// <summary>
    /// Class for the transfer file query result
    /// </summary>
    public class TransferFileInfo
    {        
        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the tax form.
        /// </summary>
        public string TaxForm { get; private set; }

        /// <summary>
        /// Gets the last mod date.
        /// </summary>
        public string LastModDate { get; private set; }

        /// <summary>
        /// Allows parent control to hide transfer button
        /// </summary>
        public Visibility TransferButtonVisibility { get; private set; }

        /// <summary>
        /// Gets the File path.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferFileInfo" /> class.
        /// </summary>
        /// <param name="filePath">transfer file path</param>
        /// <param name="taxForm">tax form type</param>
        public TransferFileInfo(string filePath, string taxForm)
        {
            FilePath = filePath;

            FileInfo fileInfo = new FileInfo(filePath);
            FileName = fileInfo.Name;

            TaxForm = taxForm;
            // FileInfo.LastWriteTime does not throw for a missing file, so LastModDate is never
            // empty here. In practice, visibility depends on the file name and tax form.
            LastModDate = fileInfo.LastWriteTime.ToString();

            // Hide transfer button if we're missing any information
            if (!string.IsNullOrEmpty(FileName) && !string.IsNullOrEmpty(TaxForm) && !string.IsNullOrEmpty(LastModDate))
            {
                TransferButtonVisibility = Visibility.Visible;
            }
            else
            {
                TransferButtonVisibility = Visibility.Hidden;
            }
        }
    }
}
