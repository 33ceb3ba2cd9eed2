using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// The home base area: shows the view content its HomeBaseViewModel holds.
    /// </summary>
    public partial class HomeBaseUserControl : UserControl
    {
        public HomeBaseUserControl()
        {
            InitializeComponent();
            DataContext = new HomeBaseViewModel();
        }
    }
}
