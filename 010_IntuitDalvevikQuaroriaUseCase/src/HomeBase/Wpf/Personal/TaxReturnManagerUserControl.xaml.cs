using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.Personal
{
    /// <summary>
    /// The home screen: the saved returns to continue, find or start a return, amend or extend.
    /// </summary>
    public partial class TaxReturnManagerUserControl : UserControl
    {
        public TaxReturnManagerUserControl()
        {
            InitializeComponent();
            DataContext = new TaxReturnManagerIndividualViewModel();
        }
    }
}
