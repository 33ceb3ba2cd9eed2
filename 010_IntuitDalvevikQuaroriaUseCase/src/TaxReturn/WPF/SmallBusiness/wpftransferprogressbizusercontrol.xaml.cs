/*
 * Shows the small-business transfer progress animation and then signals the TransferFilesViewModel
 * that the transfer is complete. DoubleAnimation_Completed shows the "analysis complete" text and
 * fades it in over one second. When that fade ends, the control waits 750 ms and calls
 * TransferProgressCompleted. PDFTransfer only stores its value and does not change the layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using System.Threading;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.SmallBusiness
{
    /// <summary>
    /// Interaction logic for WpfTransferProgressBizUserControl.xaml
    /// </summary>
    public partial class WpfTransferProgressBizUserControl : UserControl, ITaxReturnProgress
    {
        #region ITaxReturnProgress
        public bool PDFTransfer { get; set; }
        #endregion
        public WpfTransferProgressBizUserControl()
        {
            InitializeComponent();
        }
        
       internal void DoubleAnimation_Completed(object sender, EventArgs e)
        {
            // Fades from fully transparent (0.0) to opaque (1.0) over one second, and only then
            // runs the completion step.
            DoubleAnimation opacityAnimation = new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromSeconds(1)));
            opacityAnimation.Completed += opacityAnimation_Completed;
            // A new gray brush is made on each call, and its Opacity is animated so the text fades
            // in.
            SolidColorBrush myColorBrush = new SolidColorBrush(Color.FromRgb(102, 102, 102));
          
            myAnalysisCompleteText.Visibility = Visibility.Visible;
            myAnalysisCompleteText.Foreground = myColorBrush;

            myColorBrush.BeginAnimation(SolidColorBrush.OpacityProperty, opacityAnimation);  
         
        }
        internal void opacityAnimation_Completed(object sender, EventArgs e)
        {
            // Holds the finished text for 750 ms before notifying the view model, blocking the
            // calling thread meanwhile.
            Thread.Sleep(750);
            TransferFilesViewModel vm = DataContext as TransferFilesViewModel;
            if (vm != null)
            {
                vm.TransferProgressCompleted();
            }
        }
    }
}
