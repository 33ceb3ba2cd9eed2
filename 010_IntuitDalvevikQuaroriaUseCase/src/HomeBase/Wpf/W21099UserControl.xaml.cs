using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// The W-2/1099 choice: prepare online or start a W-2/1099 return here.
    /// </summary>
    public partial class W21099UserControl : UserControl
    {
        public W21099UserControl()
        {
            InitializeComponent();
            DataContext = new W21099ViewModel();
        }
    }
}
