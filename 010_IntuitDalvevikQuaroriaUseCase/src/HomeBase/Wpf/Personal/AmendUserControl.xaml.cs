using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.Personal
{
    /// <summary>
    /// The amend screen: a saved return to amend, or a new 1040 return in amend mode.
    /// </summary>
    public partial class AmendUserControl : UserControl
    {
        public AmendUserControl()
        {
            InitializeComponent();
            DataContext = new AmendViewModel();
        }
    }
}
