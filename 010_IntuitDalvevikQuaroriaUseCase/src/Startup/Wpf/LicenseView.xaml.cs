/*
 * Window that shows the license text and carries out the view model's requests. It closes with the
 * view model's acceptance as the dialog result and prints the rich text box to the queue passed in
 * PrintLicense. It also opens hyperlinks from the license document in a browser.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup.Wpf
{
    /// <summary>
    /// Interaction logic for LicenseView.xaml
    /// </summary>
    public partial class LicenseView : Window
    {
        public LicenseView()
        {
            InitializeComponent();
        }

        public LicenseView(LicenseViewModel viewModel) : this()
        {
            viewModel.Close += vm_Close;
            viewModel.PrintLicense += vm_PrintLicense;
            // The handler is added on the document, so clicks on hyperlinks inside the loaded text
            // reach HandleHyperlinkClick.
            this.licenseRichTextBox.Document.AddHandler(Hyperlink.RequestNavigateEvent,
                                                        new RequestNavigateEventHandler(HandleHyperlinkClick));
            this.DataContext = viewModel;

        }

        internal void vm_Close(object sender, System.EventArgs e)
        {
            // DataContext must still be the LicenseViewModel set in the constructor, or this cast
            // fails.
            this.DialogResult = ((LicenseViewModel)(this.DataContext)).UserAccepted;
            Close();
        }

        internal void vm_PrintLicense(object senter, PrintQueueEventArgs e)
        {
            this.licenseRichTextBox.Print(e.DialogPrintQueue);
        }

        private void HandleHyperlinkClick(object sender, RequestNavigateEventArgs args)
        {
            // this happens in the case of the RTF control
            if (args.Uri.IsAbsoluteUri)
            {
                JumpToUrl.StartBrowserAtUrl(args.Uri.AbsoluteUri);
            }
            else
            {
                // A relative URI has no AbsoluteUri, so its original text is passed instead.
                JumpToUrl.StartBrowserAtUrl(args.Uri.ToString());
            }
            
            // Marking the event handled stops further processing of the link once the browser has
            // been started.
            args.Handled = true;
        }

    }
}
