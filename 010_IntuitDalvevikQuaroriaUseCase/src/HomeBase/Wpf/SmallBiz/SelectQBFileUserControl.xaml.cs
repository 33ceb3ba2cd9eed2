using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Lists the company files found, to pick the one to import from.
    /// </summary>
    public partial class SelectQBFileUserControl : UserControl
    {
        public SelectQBFileUserControl()
        {
            InitializeComponent();
            DataContext = new SelectQBFileViewModel();
        }
    }
}
