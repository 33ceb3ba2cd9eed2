/*
 * Lists the small-business returns that the TransferFilesViewModel already holds, with no
 * background scan. On load the list is bound to TaxFileCollection and filled once from
 * vm.ReturnInfo. If there are returns, the first one becomes the default transfer file and
 * TransferFileSelected is set to true. If there are none, a single "No Files Found" row is shown
 * and the flag is cleared.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

using Intuit.Dalvevik.Quaroria.Service;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.SmallBusiness
{
    /// <summary>
    /// Interaction logic for WpfTransferFilesBizUserControl.xaml
    /// </summary>
    public partial class WpfTransferFilesBizUserControl : UserControl
    {
        /// <summary>
        /// Backing store for TaxFileCollection, bound as the list's ItemsSource when the control
        /// loads.
        /// </summary>
        private ObservableCollection<TaxReturnFilterInfo> myTaxFileCollection;

        public WpfTransferFilesBizUserControl()
        {
            InitializeComponent();
            
            TaxFileCollection = new ObservableCollection<TaxReturnFilterInfo>();
            this.Loaded += new RoutedEventHandler(WpfTransferFilesBizUserControl_Loaded);
        }

        void WpfTransferFilesBizUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            TransferListView.ItemsSource = TaxFileCollection;
            PopulateTransferableReturnsList();
        }

        void PopulateTransferableReturnsList()
        {
            TransferFilesViewModel vm = DataContext as TransferFilesViewModel;
            // When DataContext is not a TransferFilesViewModel, the list stays empty and no row,
            // not even "No Files Found", is added.
            if (vm != null)
            {
                if (vm.ReturnInfo.Count > 0)
                {
                    foreach (ReturnInfo returnInfo in vm.ReturnInfo)
                    {
                        TaxFileCollection.Add(new TaxReturnFilterInfo(returnInfo.DisplayName, returnInfo.ModDate, returnInfo.FileName));
                    }

                    // A file counts as selected up front because the first return is made the
                    // default choice just below.
                    vm.TransferFileSelected = true;

                    //Setting up the default transfer selection
                    vm.UserSelectedTransferFileFromGridView = TaxFileCollection.First();

                }
                else
                {
                    // The empty date and file name mark this as a message row rather than a
                    // return.
                    TaxFileCollection.Add(new TaxReturnFilterInfo("No Files Found", "", ""));
                    vm.TransferFileSelected = false;
                }
            }


        }

        public ObservableCollection<TaxReturnFilterInfo> TaxFileCollection
        {
            get { return myTaxFileCollection;}
            set { myTaxFileCollection = value; }
        }
    }
}
