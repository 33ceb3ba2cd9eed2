using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.Personal
{
    /// <summary>
    /// The extension screen: a saved return to extend, or a new 1040 return in extension mode.
    /// </summary>
    public partial class ExtendUserControl : UserControl
    {
        public ExtendUserControl()
        {
            InitializeComponent();
            DataContext = new ExtendViewModel();
        }
    }
}
