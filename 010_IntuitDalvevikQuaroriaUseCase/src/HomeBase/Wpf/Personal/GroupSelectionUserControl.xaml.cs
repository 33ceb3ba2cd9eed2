using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.Personal
{
    /// <summary>
    /// Chooses what to prepare: a personal return, or W-2 and 1099 forms.
    /// </summary>
    public partial class GroupSelectionUserControl : UserControl
    {
        public GroupSelectionUserControl()
        {
            InitializeComponent();
            DataContext = new GroupSelectionViewModel();
        }
    }
}
