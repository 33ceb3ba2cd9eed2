using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Intuit.Dalvevik.Quaroria.Kernel;

namespace Intuit.Dalvevik.Quaroria.UseCase.Help.Wpf
{
    public partial class AboutView : Window
    {
        AboutViewModel myViewModel;

        /// <summary>
        /// Takes the view model from the caller. The parameterless constructor supplies a default
        /// one.
        /// </summary>
        internal AboutView(AboutViewModel avm)
        {
            InitializeComponent();
            myViewModel = avm;

            // the rich text documents don't navigate on their own, so hyperlink clicks are handled here
            ((RichTextBox)myPrivacyRichTextBox).Document.AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(HandleHyperlinkClick));
            ((RichTextBox)myLicenseRichTextBox).Document.AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(HandleHyperlinkClick));

            DataContext = myViewModel;
        }

        /// <summary>
        /// Parameterless constructor for xaml designer/tests
        /// </summary>
        public AboutView()
            : this(new AboutViewModel())
        {
        }

        /// <summary>
        /// In order to create two equal sized columns in the tax form info list 
        /// view, the column sizes are set at runtime based on the actual width 
        /// of the containing list view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void listView_Loaded(object sender, RoutedEventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv == null)
            {
                return;
            }

            GridView gv = lv.View as GridView;
            if (gv != null && gv.Columns.Count >= 2)
            {
                // Example: ActualWidth 400 with a left border of 1 gives two columns of 199 each.
                double half = lv.ActualWidth * 0.5 - lv.BorderThickness.Left;
                // Before layout, ActualWidth is 0, so half is zero or negative and the widths are
                // left alone.
                if (half > 0)
                {
                    gv.Columns[0].Width = half;
                    gv.Columns[1].Width = half;
                }
            }
        }

        private void HandleHyperlinkClick(object sender, RequestNavigateEventArgs args)
        {
            // AbsoluteUri throws on a relative URI, so relative links pass their raw string
            // instead.
            if (args.Uri.IsAbsoluteUri)
            {
                JumpToUrl.StartBrowserAtUrl(args.Uri.AbsoluteUri);
            }
            else
            {
                JumpToUrl.StartBrowserAtUrl(args.Uri.ToString());
            }
            // Marking the event handled stops any further navigation handling.
            args.Handled = true;

        }
    }
}
