using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz
{
    /// <summary>
    /// Shown when no company file was found: browse to one and continue.
    /// </summary>
    public partial class NoQBFileFoundUserControl : UserControl
    {
        public NoQBFileFoundUserControl()
        {
            InitializeComponent();
            DataContext = new NoQBFileFoundViewModel();
        }
    }
}
