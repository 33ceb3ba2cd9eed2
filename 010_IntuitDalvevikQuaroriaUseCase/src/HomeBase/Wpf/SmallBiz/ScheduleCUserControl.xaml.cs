using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Tells that a Schedule C business is prepared with the personal return.
    /// </summary>
    public partial class ScheduleCUserControl : UserControl
    {
        public ScheduleCUserControl()
        {
            InitializeComponent();
            DataContext = new GroupSelectionSmallBizViewModel();
        }
    }
}
