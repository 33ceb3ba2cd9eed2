/*
 * Shows the transfer progress animation and then tells the TransferFilesViewModel that the
 * transfer is complete. When DoubleAnimation_Completed runs, it shows the "analysis complete" text
 * and fades it in over one second. When that fade ends, the control waits 750 ms and then calls
 * TransferProgressCompleted. Setting PDFTransfer to true shortens the progress animations and
 * collapses the deductions and credits bars for a PDF import.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using System.Threading;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.Personal
{
    /// <summary>
    /// Interaction logic for WpfTransferProgressUserControl.xaml
    /// </summary>
    public partial class WpfTransferProgressUserControl : UserControl, ITaxReturnProgress
    {
        /// <summary>
        /// Backing field for PDFTransfer.
        /// </summary>
        private bool isPDFImport;
        #region ITaxReturnProgress
        public bool PDFTransfer
        {
            get
            {
                return isPDFImport;
            }
            set
            {
                isPDFImport = value;
                // Only a true value changes the layout; setting false afterwards stores the flag
                // but does not restore the collapsed bars.
                if (isPDFImport)
                {
                    RefreshUIForPDFTransfer();
                }
            }
        }
        #endregion

        #region Private Methods
        private void RefreshUIForPDFTransfer()
        {
            // The deductions animation runs for 2 seconds and the credits animation for 1 ms, so
            // the credits step ends almost at once while its bar is hidden.
            this.dedectionAnimation.Duration = new Duration (new TimeSpan(0,0,2));
            this.creditsAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 1));
            this.deductionsProgBar.Visibility = Visibility.Collapsed;
            this.deductionTextBlock.Visibility = Visibility.Collapsed;
            this.creditsProgBar.Visibility = Visibility.Collapsed;
            this.creditsTextBlock.Visibility = Visibility.Collapsed;
        }
        #endregion

        public WpfTransferProgressUserControl()
        {

            InitializeComponent();
        }
        
        internal void DoubleAnimation_Completed(object sender, EventArgs e)
        {
            DoubleAnimation opacityAnimation = new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromSeconds(1)));
            opacityAnimation.Completed += opacityAnimation_Completed;
            // A new gray brush (RGB 102, 102, 102) is made on each call; animating its Opacity
            // from 0 to 1 fades in the text that uses it.
            SolidColorBrush myColorBrush = new SolidColorBrush(Color.FromRgb(102, 102, 102));
            
           
            myAnalysisCompleteText.Visibility = Visibility.Visible;
            myAnalysisCompleteText.Foreground = myColorBrush;

            myColorBrush.BeginAnimation(SolidColorBrush.OpacityProperty, opacityAnimation);  
         
        }

        internal void opacityAnimation_Completed(object sender, EventArgs e)
        {
            // Keeps the completed text on screen for 750 ms before the view model moves on; the
            // sleep blocks the thread raising the event for that time.
            Thread.Sleep(750);
            TransferFilesViewModel vm = DataContext as TransferFilesViewModel;
            if (vm != null)
            {
                vm.TransferProgressCompleted();
            }
        }
    }
}
