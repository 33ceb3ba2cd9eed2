/*
 * Lists the tax returns that can be transferred, built from the returns the view model already
 * holds plus those found by a background scan. On load the list is bound to TaxFileCollection,
 * filled from vm.ReturnInfo with a "Searching" row at the end, and then TaxReturnService starts
 * the scan. Each scan result is moved onto the UI thread; a new return goes into both
 * vm.ReturnInfo and the list, and the "Searching" row is moved back to the end. A null result ends
 * the scan. Unloading stops the scan, and selecting a row sets vm.TransferFileSelected from
 * whether that row has a file name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service;
using Intuit.Dalvevik.Map.Factory;


namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.Personal
{
    /// <summary>
    /// Interaction logic for WpfTransferFilesUserControl.xaml
    /// </summary>
    public partial class WpfTransferFilesUserControl : UserControl
    {
        /// <summary>
        /// Backing store for TaxFileCollection, which is the ItemsSource of TransferListView from
        /// load onward.
        /// </summary>
        private ObservableCollection<TaxReturnFilterInfo> myTaxFileCollection;

        /// <summary>
        /// One shared placeholder row that is removed and re-added as results arrive, so Contains
        /// and Remove always look for this same object; its empty file name makes selecting it
        /// count as no file selected.
        /// </summary>
        private TaxReturnFilterInfo mySearchingItem = new TaxReturnFilterInfo("Searching for tax files...", string.Empty, string.Empty);

        public WpfTransferFilesUserControl()
        {
            InitializeComponent();
            
            TaxFileCollection = new ObservableCollection<TaxReturnFilterInfo>();
            this.Loaded += new RoutedEventHandler(WpfTransferFilesUserControl_Loaded);
            this.Unloaded += new RoutedEventHandler(WpfTransferFilesUserControl_Unloaded);
            TransferListView.SelectionChanged += new SelectionChangedEventHandler(TransferListView_SelectionChanged);
        }

        void TransferListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TransferFilesViewModel vm = DataContext as TransferFilesViewModel;
            if (vm != null)
            {

                // Only newly selected rows are read, so a change that only removes a selection
                // leaves the flag as it was; if several rows are added at once, the last one
                // decides.
                foreach(TaxReturnFilterInfo returnInfo in (e.AddedItems))
                {
                    // Placeholder rows such as "Searching..." and "No Tax Files Found" have an
                    // empty file name, so picking one clears the flag.
                    if (string.IsNullOrEmpty(returnInfo.FullFileName))
                    {
                        vm.TransferFileSelected = false;
                    }
                    else
                    {
                        vm.TransferFileSelected = true;

                    }

                }
            }
            
        }

        /// <summary>
        /// Lists the returns already known, then scans for more: each one found comes back
        /// through ScanForTaxReturnsHandler, and a null one ends the scan.
        /// </summary>
        void WpfTransferFilesUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            TransferListView.ItemsSource = TaxFileCollection;
            // The known returns and the placeholder are listed before the scan starts, so the
            // first scan result already finds the placeholder to move.
            PopulateTransferableReturnsList();
            TaxReturnService.Instance.BeginScanForTransferableReturns(ScanForTaxReturnsHandler);
        }

        void WpfTransferFilesUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            TaxReturnService.Instance.EndScanForTransferableReturns();
        }

        private void ScanForTaxReturnsHandler(ReturnInfo taxReturn)
        {
            // The scan may call back off the UI thread, and the bound ObservableCollection must be
            // changed on the dispatcher thread, so each result is queued there.
            Dispatcher.BeginInvoke(new Action<ReturnInfo>(ScanForTaxReturnsHandlerImpl), DispatcherPriority.Normal, new object[] { taxReturn });
        }

        void ScanForTaxReturnsHandlerImpl(ReturnInfo taxReturn)
        {

            if (taxReturn != null)
            {
                TransferFilesViewModel vm = DataContext as TransferFilesViewModel;
                if (vm != null)
                {
                    // Returns already in the view model, for example those listed at load, are
                    // skipped, so a rescan adds no duplicate rows.
                    if (!vm.ReturnInfo.Contains(taxReturn))
                    {
                        // The placeholder is taken out and added again after the new row, so it
                        // stays last while the scan runs.
                        if (TaxFileCollection.Contains(mySearchingItem))
                        {
                            TaxFileCollection.Remove(mySearchingItem);
                        }
                   
                        vm.ReturnInfo.Add(taxReturn);

                        TaxFileCollection.Add(new TaxReturnFilterInfo(taxReturn.DisplayName, taxReturn.ModDate, taxReturn.FileName));
                        TaxFileCollection.Add(mySearchingItem);  
                    }
          
                }
            }
            else
            {
                if (TaxFileCollection.Contains(mySearchingItem))
                {
                    TaxFileCollection.Remove(mySearchingItem);
                }

                TransferFilesViewModel vm = DataContext as TransferFilesViewModel;

                if (vm != null)
                {
                    vm.SearchState = SearchOperationState.Ended;
                }

                // The list is empty here only if the scan found nothing and the view model held no
                // returns; for example, the single "Searching" row is removed, leaving Count at 0.
                if (TaxFileCollection.Count == 0)
                {
                    TaxFileCollection.Add(new TaxReturnFilterInfo("No Tax Files Found", string.Empty, string.Empty));
                }

            }
        }

        /// <summary>
        /// Does nothing when DataContext is not a TransferFilesViewModel, and then no placeholder
        /// is added either.
        /// </summary>
        void PopulateTransferableReturnsList()
        {
            TransferFilesViewModel vm = DataContext as TransferFilesViewModel;
            if (vm != null)
            {
                if (vm.ReturnInfo.Count > 0)
                {
                    foreach (ReturnInfo returnInfo in vm.ReturnInfo)
                    {
                        TaxFileCollection.Add(new TaxReturnFilterInfo(returnInfo.DisplayName, returnInfo.ModDate, returnInfo.FileName));
                    }

                    //Setting up the default transfer selection
                    vm.UserSelectedTransferFileFromGridView = TaxFileCollection.First();

                }
                else
                {
                    vm.TransferFileSelected = false;
                }

                // The placeholder is added after the real returns, so First() above picks a real
                // return and not the placeholder.
                TaxFileCollection.Add(mySearchingItem);  
            }
        }





        public ObservableCollection<TaxReturnFilterInfo> TaxFileCollection
        {
            get { return myTaxFileCollection;}
            set { myTaxFileCollection = value; }
        }
    }
}
