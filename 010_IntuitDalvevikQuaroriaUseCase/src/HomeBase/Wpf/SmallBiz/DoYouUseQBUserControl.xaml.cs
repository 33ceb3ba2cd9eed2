using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Asks whether the business keeps its books in accounting software.
    /// </summary>
    public partial class DoYouUseQBUserControl : UserControl
    {
        public DoYouUseQBUserControl()
        {
            InitializeComponent();
            DoYouUseQBViewModel viewModel = new DoYouUseQBViewModel();
            noRadioButton.IsChecked = !viewModel.BusinessUsedQB;
            DataContext = viewModel;
        }
    }
}
