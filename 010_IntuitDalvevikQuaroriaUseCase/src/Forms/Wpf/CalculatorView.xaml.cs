using System.Windows;

namespace Intuit.Dalvevik.Quaroria.UseCase.Forms.Wpf
{
    /// <summary>
    /// The calculator window; its CalculatorViewModel is set as DataContext by the forms use case.
    /// </summary>
    public partial class CalculatorView : Window
    {
        public CalculatorView()
        {
            InitializeComponent();
        }
    }
}
