using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Chooses the business return to prepare; Guide Me helps choose by describing each kind of
    /// business. The home base shows it for group selection when the configuration declares it.
    /// </summary>
    public partial class GroupSelectionSmallBizUserControl : UserControl
    {
        public GroupSelectionSmallBizUserControl()
        {
            InitializeComponent();
            DataContext = new GroupSelectionSmallBizViewModel();
        }
    }
}
