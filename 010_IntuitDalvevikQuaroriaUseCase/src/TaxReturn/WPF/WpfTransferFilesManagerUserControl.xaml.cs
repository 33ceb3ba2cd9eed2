/*
 * Hosts the return-transfer screens and owns their TransferFilesViewModel. Each constructor
 * creates one, with or without a ViewExecutionContext, and makes it the DataContext. On load, if
 * the import service is running lead-by-QuickBooks with last year's return chosen for transfer,
 * the transfer starts at once using that file's name and credentials. On unload, the view model's
 * return list is emptied and the view model is released.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Import;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF
{
    /// <summary>
    /// Interaction logic for wpfTransferFilesManagerUserControl.xaml
    /// </summary>
    public partial class WpfTransferFilesManagerUserControl : UserControl
    {
        public WpfTransferFilesManagerUserControl()
        {
            InitializeComponent();
            TransferFilesViewModel vm = new TransferFilesViewModel();
            this.DataContext = vm;
        }

        public WpfTransferFilesManagerUserControl(ViewExecutionContext env)
        {
            InitializeComponent();
            TransferFilesViewModel vm = new TransferFilesViewModel(env);
            this.DataContext = vm;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            TransferFilesViewModel viewModel = DataContext as TransferFilesViewModel;
            if (viewModel != null)
            {
                if (viewModel.ReturnInfo != null)
                {
                    // Empties the return list that the file-list controls fill and read, before
                    // the view model is released.
                    viewModel.ReturnInfo.Clear();
                }

                viewModel.Release();
                viewModel = null;
                
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            TransferFilesViewModel viewModel = DataContext as TransferFilesViewModel;
            IImportService importService = Ioc.TryResolve<IImportService>();

            // Both conditions must hold; otherwise the user picks a file from the list instead.
            if(importService.UseLeadByQuickBooks && importService.LeadByQBContext.TransferLastYearReturn)
            {
                // The file name and credentials both come from the file already chosen in the
                // lead-by-QuickBooks context.
                viewModel.PerformAutoTransfer(importService.LeadByQBContext.SelectedLastYearTaxFileInfo.FileName, importService.LeadByQBContext.SelectedLastYearTaxFileInfo.Credentials);
            }
        }
    }
}
