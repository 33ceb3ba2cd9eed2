using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// A WPF window as an IDialogPrompt.
    /// </summary>
    public class WpfDialogPromptProxy : IDialogPrompt
    {
        private readonly Window myWindow;

        public WpfDialogPromptProxy(Window window)
        {
            if (window == null) throw new ArgumentNullException("window");
            myWindow = window;
        }

        public object Parent { get; set; }

        /// <summary>
        /// Answers the window's bool? DialogResult.
        /// </summary>
        public object ShowDialog()
        {
            Window owner = Parent as Window;
            if (owner != null && owner != myWindow)
            {
                myWindow.Owner = owner;
            }
            return myWindow.ShowDialog();
        }
    }

    /// <summary>
    /// A WPF print dialog as an IDialogPrompt.
    /// </summary>
    public class PrintDialogPromptProxy : IDialogPrompt
    {
        private readonly PrintDialog myDialog;

        public PrintDialogPromptProxy(PrintDialog dialog)
        {
            if (dialog == null) throw new ArgumentNullException("dialog");
            myDialog = dialog;
        }

        public object Parent { get; set; }

        /// <summary>
        /// Answers the dialog's bool? result.
        /// </summary>
        public object ShowDialog()
        {
            return myDialog.ShowDialog();
        }
    }

    /// <summary>
    /// A WPF window as the WinForms owner of WinForms dialogs.
    /// </summary>
    public class WinFormShim : System.Windows.Forms.IWin32Window
    {
        private readonly Window myWindow;

        public WinFormShim(Window window)
        {
            if (window == null) throw new ArgumentNullException("window");
            myWindow = window;
        }

        public IntPtr Handle
        {
            get { return new WindowInteropHelper(myWindow).Handle; }
        }
    }
}
