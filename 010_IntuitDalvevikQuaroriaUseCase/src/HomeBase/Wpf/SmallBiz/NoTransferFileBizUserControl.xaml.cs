using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Shown when no prior-year business return was found: browse to one, or skip.
    /// </summary>
    public partial class NoTransferFileBizUserControl : UserControl
    {
        public NoTransferFileBizUserControl()
        {
            InitializeComponent();
            DataContext = new NoTransferFileBizViewModel();
        }
    }
}
