using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Asks to confirm the business type read from the selected company file.
    /// </summary>
    public partial class ConfirmEntityTypeUserControl : UserControl
    {
        public ConfirmEntityTypeUserControl()
        {
            InitializeComponent();
            ConfirmEntityTypeViewModel viewModel = new ConfirmEntityTypeViewModel();
            noRadioButton.IsChecked = !viewModel.EntityTypeConfirmed;
            DataContext = viewModel;
        }
    }
}
