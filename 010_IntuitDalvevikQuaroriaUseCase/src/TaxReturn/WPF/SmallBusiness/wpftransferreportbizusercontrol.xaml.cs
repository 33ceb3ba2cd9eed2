/*
 * Loads the report view's XAML through InitializeComponent and adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.SmallBusiness
{
    /// <summary>
    /// Interaction logic for WpfTransferReportBizUserControl.xaml
    /// </summary>
    public partial class WpfTransferReportBizUserControl : UserControl
    {
        public WpfTransferReportBizUserControl()
        {
            InitializeComponent();
        }
    }
}
