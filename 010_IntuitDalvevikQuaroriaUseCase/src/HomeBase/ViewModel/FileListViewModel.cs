/*
 * Backs a list of saved tax returns. It pulls ReturnInfo records from a TaxReturnPresenter, wraps
 * each in a TRMFileInfoItem with an icon, status visibility and a cloud-backup date, and shows a
 * single "No Files Found" row when there are none. Opening and deleting are not done here: they
 * are published as named commands through UseCaseMeditor.CommandMediator, and each event carries
 * the mode from the overridable GetReturnMode, so subclasses change the mode and the icons without
 * touching this flow. After a confirmed delete the list is reloaded and the first row is selected
 * again. The injecting constructor leaves loading to an explicit Initialize call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Service.CloudStore;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf;


namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    public class FileListViewModel : TaxReturnManagerBaseViewModel
    {
        #region Icon constants

        public const string AcceptedIcon = "/Intuit.Dalvevik.Quaroria.UseCase;component/HomeBase/Resources/icn_ef_accepted96.png";
        public const string RejectedIcon = "/Intuit.Dalvevik.Quaroria.UseCase;component/HomeBase/Resources/icn_ef_rejected96.png";
        public const string CheckEfileIcon = "/Intuit.Dalvevik.Quaroria.UseCase;component/HomeBase/Resources/icn_ef_check96.png";
        public const string PrintedForFilingIcon = "/Intuit.Dalvevik.Quaroria.UseCase;component/HomeBase/Resources/icn_ef_printed96.png";
        public const string NotPrintedOrEfiledIcon = "/Intuit.Dalvevik.Quaroria.UseCase;component/HomeBase/Resources/icn_ef_notFiled.png";
        public const string StatusPendingIcon = "/Intuit.Dalvevik.Quaroria.UseCase;component/HomeBase/Resources/Bolt.png";
        public const string BlankImagePath = "/Intuit.Dalvevik.Quaroria.UseCase;component/HomeBase/Resources/Blank.png";

        #endregion

        #region fields

        /// <summary>
        /// Source of ReturnInfo records; GetExistingReturns reads it on every load and again before
        /// each delete.
        /// </summary>
        protected TaxReturnPresenter taxReturnPresenter;
        /// <summary>
        /// Builds the confirmation dialog shown by the Del key; it can be replaced through
        /// SetDeleteReturnConfirmationDialogFactory.
        /// </summary>
        private IDeleteReturnConfirmationDialogFactory deleteReturnDialogFactory;
        /// <summary>
        /// Supplies the last-backup dates and the backup-enabled flag for each row; it is read
        /// while loading, so it must be set before Initialize runs.
        /// </summary>
        private ICloudStoreService myCloudStoreService;
        private TRMFileInfoItem mySelectedReturn;
        private ObservableCollection<TRMFileInfoItem> mySavedReturns;
        private RelayCommand myFindATaxFileCommand;
        private RelayCommand myDelKeyCommand;
        private RelayCommand myEnterKeyCommand;
        private RelayCommand<TRMFileInfoItem> myContinueReturnCommand;

        #endregion

        #region cons

        public FileListViewModel()
        {
            // Assigned once through the property so the binding sees the collection; later loads
            // clear and refill this same instance instead of replacing it.
            SavedReturns = new ObservableCollection<TRMFileInfoItem>();
            taxReturnPresenter = new TaxReturnPresenter();
            deleteReturnDialogFactory = new DeleteReturnConfirmationDialogFactory();
            // Resolved before Initialize because loading queries the cloud store for every row.
            myCloudStoreService = Ioc.TryResolve<ICloudStoreService>();
            Initialize();
        }

        /// <summary>
        /// Unlike the default constructor this one does not load data; call Initialize once the
        /// dependencies are in place.
        /// </summary>
        public FileListViewModel(TaxReturnPresenter taxReturnPresenter, IDeleteReturnConfirmationDialogFactory deleteReturnDialogFactory, ICloudStoreService cloudStoreService)
        {
            SavedReturns = new ObservableCollection<TRMFileInfoItem>();
            this.taxReturnPresenter = taxReturnPresenter;
            this.deleteReturnDialogFactory = deleteReturnDialogFactory;
            myCloudStoreService = cloudStoreService;
        }

        #endregion cons

        /// <summary>
        /// Reloads the list and selects the first row, which is the placeholder when no returns
        /// exist, or null if the list is empty.
        /// </summary>
        public void Initialize()
        {
            LoadData();
            //Sets first element of SavedReturns to SelectedReturn this will also update binding for selected return.
            SelectedReturn = SavedReturns.Count > 0 ? SavedReturns[0] : null;
        }

        public void SetDeleteReturnConfirmationDialogFactory(IDeleteReturnConfirmationDialogFactory deleteReturnDialogFactory)
        {
            this.deleteReturnDialogFactory = deleteReturnDialogFactory;
        }

        /// <summary>
        /// Clears first so that a reload after a delete does not append copies of rows already
        /// shown.
        /// </summary>
        private void LoadData()
        {
            SavedReturns.Clear();

            if (IsInDesignMode)
            {
                LoadTestData();
            }
            else
            {
                LoadRealData();
            }
        }

        private void LoadRealData()
        {
            IList<ReturnInfo> existingReturns = GetExistingReturns();

            AddToSavedReturns(existingReturns);
            // Computed before the placeholder is added, so it stays false when only the "No Files
            // Found" row is shown; CanExecuteContinueReturn depends on this.
            ContainsExistingReturns = SavedReturns.Count > 0;

            if (SavedReturns.Count == 0)
            {
                // Placeholder row with no path, status, template id or icon, which
                // TRMFileInfoItem.IsEmpty reports as empty.
                TRMFileInfoItem item = new TRMFileInfoItem { FileName = "No Files Found" };
                SavedReturns.Add(item);
            }
        }

        /// <summary>
        /// Copies the presenter's returns into a new list, so the caller can count or enumerate it
        /// without holding the presenter's collection; being virtual, it can be overridden to
        /// supply returns directly.
        /// </summary>
        protected virtual IList<ReturnInfo> GetExistingReturns()
        {
            var existingReturns = taxReturnPresenter.GetExistingReturns();
            IList<ReturnInfo> copyExistingReturns = new List<ReturnInfo>();
            foreach (ReturnInfo returnInfo in existingReturns)
            {
                copyExistingReturns.Add(returnInfo);
            }
            return copyExistingReturns;
        }

        private void AddToSavedReturns(IList<ReturnInfo> existingReturns)
        {
            if (existingReturns != null)
            {
                // create the return file wrappers
                foreach (ReturnInfo returnInfo in existingReturns)
                {
                    // The icon comes from the virtual GetIconPath: the base returns an empty
                    // string, and FileListIndividualBaseViewModel maps status text to an image.
                    string iconPath = GetIconPath(returnInfo.StatusText);

                    var trmFileInfoItem = new TRMFileInfoItem
                            {
                                FileName = returnInfo.DisplayName,
                                LastModified = returnInfo.ModDate,
                                FullFileName = returnInfo.FileName,
                                Status = returnInfo.StatusText,
                                EFiled = returnInfo.EFiled,
                                TemplateID = returnInfo.TemplateId,
                                IconPath = iconPath,
                            };

                    // Cloud fields and status visibility are filled in before the item is added,
                    // so the view first sees a complete row.
                    SetCloudBackupInfoInTrmFileInfoItem(trmFileInfoItem);
                    SetStatusVisibility(trmFileInfoItem);
                    SavedReturns.Add(trmFileInfoItem);
                }
            }
        }

        /// <summary>
        /// Setting Status Visibility based on the State of TrmFileInfoItem instance
        /// </summary>
        /// <param name="trmItem"></param>
        internal void SetStatusVisibility(TRMFileInfoItem trmItem)
        {
            if (trmItem == null)
            {
                return;
            }
            // Visible only with a template id and non-empty status; for example TemplateID "x"
            // with Status "" gives false. Status is read only when TemplateID is non-null, and
            // must then be non-null.
            trmItem.IsStatusVisible = !((trmItem.TemplateID == null) || trmItem.Status.Length == 0);
        }

        internal void SetCloudBackupInfoInTrmFileInfoItem( TRMFileInfoItem trmItem )
        {
            if ( trmItem == null )
            {
                return;
            }

            // The backup date is fetched even when cloud backup is disabled; DateTime.MinValue is
            // taken to mean that no backup exists.
            DateTime lastBackupDateTime = myCloudStoreService.GetLastBackupDateTime( trmItem.FullFileName );
            string lastCloudBackupDateString = string.Empty;
            bool isLastCloudBackupDateVisible = false;
            if ( IsBackupToCloudEnabled && lastBackupDateTime != DateTime.MinValue )
            {
                // Formatted with the current culture's short date pattern, for example M/d/yyyy
                // under en-US.
                lastCloudBackupDateString = lastBackupDateTime.ToString( CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern );
                isLastCloudBackupDateVisible = true;
            }
            // Both fields are written on every call, so applying this to an item again clears a
            // date that no longer holds.
            trmItem.LastCloudBackupDate = lastCloudBackupDateString;
            trmItem.IsLastCloudBackupDateVisible = isLastCloudBackupDateVisible;
        }

        public bool IsBackupToCloudEnabled
        {
            get
            {
                // Not cached: the service is asked on each read.
                return myCloudStoreService.IsBackupToCloudEnabled();
            }
        }

        /// <summary>
        /// Rows show no icon unless a subclass maps the status text.
        /// </summary>
        public virtual string GetIconPath(string statusText)
        {
            return string.Empty;
        }

        #region properties

        public TRMFileInfoItem SelectedReturn
        {
            get { return mySelectedReturn; }
            set
            {
                // Raises a change notification on every set, even when the same item is assigned
                // again.
                mySelectedReturn = value; OnPropertyChanged("SelectedReturn");
            }
        }

        public ObservableCollection<TRMFileInfoItem> SavedReturns
        {
            get { return mySavedReturns; }
            set
            {
                mySavedReturns = value; OnPropertyChanged("SavedReturns");
            }
        }

        public bool ContainsExistingReturns
        {
            // Plain auto-property with no change notification; it gates CanExecuteContinueReturn.
            get;
            set;
        }

        #endregion

        #region commands

        public ICommand FindATaxFile
        {
            get
            {
                if (myFindATaxFileCommand == null)
                {
                    myFindATaxFileCommand = new RelayCommand(() =>
                            {
                                ExecuteFindATaxFileCommand();
                            });
                }
                return myFindATaxFileCommand;
            }
        }

        private void ExecuteFindATaxFileCommand()
        {
            Logger.Instance().Trace(string.Format("ExecuteFindATaxFileCommand"));
            string fullFileName = "";
            // Publishes an open request with an empty file name instead of a selected path.
            var openTaxReturnEventArgs = new OpenTaxReturnEventArgs(fullFileName, GetReturnMode());
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.OpenTaxReturn", this, openTaxReturnEventArgs);
        }

        /// <summary>
        /// Mode for every event this class builds; AmendViewModel returns Amend and ExtendViewModel
        /// returns Extension.
        /// </summary>
        protected override TaxReturnMode GetReturnMode()
        {
            return TaxReturnMode.Default;
        }

        public ICommand DelKeyCommand
        {
            get
            {
                if (myDelKeyCommand == null)
                {
                    myDelKeyCommand = new RelayCommand(() =>
                            {
                                ExecuteDelKeyCommand();
                            });
                }
                return myDelKeyCommand;
            }
        }

        private void ExecuteDelKeyCommand()
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("ExecuteDelKeyCommand"));
            }

            // Counts returns through GetExistingReturns rather than SavedReturns, whose count is 1
            // when only the placeholder is shown, so Del on an empty list does nothing.
            if ((GetExistingReturns().Count > 0) && (SelectedReturn != null))
            {
                //Create confirmation box but don't show- pass it to wpfpromptproxy. We can get the value it will be
                // eiether true OR false when the confirmation user control quits(hides) set by user action
                DeleteReturnConfirmationDialog deleteReturnConfirmationDialog = deleteReturnDialogFactory.GetDialog(SelectedReturn.FullFileName);
                object retObj = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", new WpfDialogPromptProxy(deleteReturnConfirmationDialog), null);

                // Null or false from the prompt means the user cancelled; only a true result
                // proceeds.
                if ((retObj != null) && ((bool)retObj))
                {
                    // DeleteFile is read from the same dialog instance after the prompt closes, so
                    // the user's choice reaches the delete event.
                    var deleteTaxReturnEventArgs = new DeleteTaxReturnEventArgs(SelectedReturn.FullFileName, SelectedReturn.TemplateID, deleteReturnConfirmationDialog.DeleteFile);
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DeleteTaxReturn", this, deleteTaxReturnEventArgs);
                    // Reloads after publishing so that the deleted return leaves SavedReturns.
                    LoadData();
                    SelectedReturn = SavedReturns.Count > 0 ? SavedReturns[0] : null; //so DEL does not delete first element
                }
            }
        }

        public ICommand EnterKeyCommand
        {
            get
            {
                if (myEnterKeyCommand == null)
                {
                    myEnterKeyCommand = new RelayCommand(() =>
                            {
                                ExecuteEnterKeyCommand();
                            });
                }
                return myEnterKeyCommand;
            }
        }

        private void ExecuteEnterKeyCommand()
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("ExecuteEnterKeyCommand"));
            }

            // Enter opens the selected item only when real returns exist; the placeholder row
            // alone starts a new return.
            if (CanExecuteContinueReturn)
            {
                // A null item makes ExecuteContinueReturnCommand fall back to SelectedReturn,
                // which must then be non-null.
                ExecuteContinueReturnCommand(null);
            }
            else
            {
                ExecuteStartNewReturnCommand();
            }
        }

        public ICommand ContinueReturnCommand
        {
            get
            {
                if (myContinueReturnCommand == null)
                {
                    // The second lambda is the can-execute check, so the command reports it cannot
                    // run while only the placeholder row is present.
                    myContinueReturnCommand = new RelayCommand<TRMFileInfoItem>((item) => { ExecuteContinueReturnCommand(item); },
                            (item) => { return CanExecuteContinueReturn; });
                }
                return myContinueReturnCommand;
            }
        }

        private bool CanExecuteContinueReturn
        {
            get
            {
                // True in design mode or once real returns were loaded; false when the list holds
                // only the placeholder.
                return (IsInDesignMode || ContainsExistingReturns);
            }
        }

        private void ExecuteContinueReturnCommand(TRMFileInfoItem item)
        {
            Logger.Instance().Trace(string.Format("ExecuteContinueReturnCommand"));
            // A row passed from the binding takes precedence; otherwise the current selection is
            // opened.
            string fullFileName = item != null ? item.FullFileName : SelectedReturn.FullFileName;
            var openTaxReturnEventArgs = new OpenTaxReturnEventArgs(fullFileName, GetReturnMode());
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.OpenTaxReturn", this, openTaxReturnEventArgs);
        }
        #endregion

        #region private helper methods

        /// <summary>
        /// Builds two sample rows for design-time display and returns them without touching
        /// SavedReturns.
        /// </summary>
        internal ObservableCollection<TRMFileInfoItem> LoadTestData()
        {
            var dummyCollection = new ObservableCollection<TRMFileInfoItem>
                            {
                                new TRMFileInfoItem()
                                        {
                                            FileName = @"file name1",
                                            LastModified = "7/16/2009",
                                            FullFileName = @"fullFileName",
                                            Status = "Return Accepted",
                                            EFiled = true,
                                            TemplateID = string.Empty,
                                            IconPath = AcceptedIcon
                                        },

                                new TRMFileInfoItem()
                                        {
                                            FileName = "file name2",
                                            LastModified = "8/15/2010",
                                            FullFileName = "fullFileName",
                                            Status = "Return Rejected",
                                            EFiled = false,
                                            TemplateID = string.Empty,
                                            IconPath = RejectedIcon
                                        },
                            };
            return dummyCollection;
        }

        #endregion
    }
}
