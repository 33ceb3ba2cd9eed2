using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Asks whether to import the business information from the company file.
    /// </summary>
    public partial class DoYouWantToImportBizInfoUserControl : UserControl
    {
        public DoYouWantToImportBizInfoUserControl()
        {
            InitializeComponent();
            DoYouWantToImportBizInfoViewModel viewModel = new DoYouWantToImportBizInfoViewModel();
            noRadioButton.IsChecked = !viewModel.ImportBizInfo;
            DataContext = viewModel;
        }
    }
}
