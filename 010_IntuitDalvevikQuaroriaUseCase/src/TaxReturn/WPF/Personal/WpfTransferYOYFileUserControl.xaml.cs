using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.Personal
{
    /// <summary>
    /// Interaction logic for WpfTransferYOYFileUserControl.xaml
    /// </summary>
    public partial class WpfTransferYOYFileUserControl : UserControl
    {
        ObservableCollection<TaxReturnFilterInfo> myTaxFileCollection;

        public WpfTransferYOYFileUserControl()
        {
            this.InitializeComponent();
            // Created once in the constructor, so a second Loaded event adds the returns again
            // next to the existing rows.
            this.TaxFileCollection = new ObservableCollection<TaxReturnFilterInfo>();
            // Register for the loaded event
            this.Loaded += WpfTransferYOYFileUserControl_Loaded;
        }

        /// <summary>
        /// The Load function will set the observablecollection as the source of the ListView,
        /// add the data to the grid and scroll the selected row into view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WpfTransferYOYFileUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The source is bound before it is filled, so rows appear as they are added.
            this.TransferListView.ItemsSource = this.TaxFileCollection;

            this.PopulateTransferableReturnsList();

            // SelectedItem depends on the view model setting UserSelectedTransferFileFromGridView
            // during population, presumably through a binding.
            if (this.TransferListView.SelectedItem != null)
            {
                this.TransferListView.ScrollIntoView(this.TransferListView.SelectedItem);
            }

        }

        /// <summary>
        /// Iterate through the ReturnNames collection and add the information 
        /// for each row into the "TaxFileCollection".
        /// If no returns have been opened/saved, then a "No Files Found" string is shown in the grid.
        /// </summary>
        internal void PopulateTransferableReturnsList()
        {
            TransferFilesViewModel transferfileFilesVM = this.DataContext as TransferFilesViewModel;
            if (transferfileFilesVM != null)
            {
                // ReturnInfo must not be null here; it is dereferenced without a check.
                if (transferfileFilesVM.ReturnInfo.Count > 0)
                {
                    int count = 0;
                    int selectRow = 0;
                    bool isFileSelected = false;

                    foreach (Quaroria.Service.TaxDataModel.ReturnInfo returnInfo in transferfileFilesVM.ReturnInfo)
                    {
                        // Only the first return whose display name matches is selected, and later
                        // duplicates are ignored.
                        if (isFileSelected == false && string.IsNullOrEmpty(transferfileFilesVM.TransferFilename) == false)
                        {
                            // This logic is to create the filename by the Display Name and determine match of filename
                            string[] fullNameStr = transferfileFilesVM.TransferFilename.Split('\\');
                            // Takes the file name without path or extension. "C:\x\Smith.2014.tax"
                            // gives "Smith", because everything after the first dot is dropped.
                            string fileNameStr = fullNameStr.Last();
                            string[] fileNameSplitStr = fileNameStr.Split('.');
                            string actualName = fileNameSplitStr.First();

                            // The comparison ignores case; a null DisplayName would throw here.
                            if (actualName.ToLower().Equals(returnInfo.DisplayName.ToLower()))
                            {
                                isFileSelected = true;
                                // count is the index of the row that was just added, so
                                // ElementAt(selectRow) matches it.
                                selectRow = count;
                            }
                        }
                        this.TaxFileCollection.Add(new TaxReturnFilterInfo(returnInfo.DisplayName, returnInfo.ModDate, returnInfo.FileName));
                        count++;
                    }
                    if (isFileSelected)
                        transferfileFilesVM.UserSelectedTransferFileFromGridView = this.TaxFileCollection.ElementAt(selectRow);
                    else
                        transferfileFilesVM.UserSelectedTransferFileFromGridView = this.TaxFileCollection.First();
                }
                else
                {
                    // A placeholder row with empty date and file name; no selection is set on the
                    // view model.
                    TaxFileCollection.Add(new TaxReturnFilterInfo("No Files Found", "", ""));
                }
            }
        }

        /// <summary>
        /// Observable collection to hold tax return files in the default directory
        /// </summary>
        public ObservableCollection<TaxReturnFilterInfo> TaxFileCollection
        {
            get { return myTaxFileCollection; }
            set { myTaxFileCollection = value; }
        }
    }
}
