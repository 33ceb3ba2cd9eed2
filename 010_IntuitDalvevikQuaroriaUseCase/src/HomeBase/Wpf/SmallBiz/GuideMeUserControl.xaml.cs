using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Helps choose the business return by describing each kind of business.
    /// </summary>
    public partial class GuideMeUserControl : UserControl
    {
        public GuideMeUserControl()
        {
            InitializeComponent();
            DataContext = new GroupSelectionSmallBizViewModel();
        }
    }
}
