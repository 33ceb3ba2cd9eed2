using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Lists the prior-year business returns found; each row's Transfer button transfers it.
    /// </summary>
    public partial class SelectTransferFileUserControl : UserControl
    {
        public SelectTransferFileUserControl()
        {
            InitializeComponent();
            DataContext = new SelectTransferFileViewModel();
        }
    }
}
