/*
 * Code-behind for a user control whose constructor only loads its markup through
 * InitializeComponent; it holds no other state or logic.
 */
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.Personal
{
    /// <summary>
    /// Interaction logic for WpfTransferReportUserControl.xaml
    /// </summary>
    public partial class WpfTransferReportUserControl : UserControl
    {
        public WpfTransferReportUserControl()
        {
            InitializeComponent();
        }
    }
}
