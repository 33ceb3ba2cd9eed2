using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Asks whether the user is new: new users go on to the company file questions, others to the prior-year transfer.
    /// </summary>
    public partial class ConfirmSmallBizNewUserUC : UserControl
    {
        public ConfirmSmallBizNewUserUC()
        {
            InitializeComponent();
            ConfirmSmallBizNewUserViewModel viewModel = new ConfirmSmallBizNewUserViewModel();
            noRadioButton.IsChecked = !viewModel.IsNewUser;
            DataContext = viewModel;
        }
    }
}
