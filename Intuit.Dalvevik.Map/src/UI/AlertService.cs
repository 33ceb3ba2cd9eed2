using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI
{
    /// <summary>
    /// Shows an alert and answers the user's choice.
    /// </summary>
    public delegate DialogResult AlertHandler(string caption, string prompt, MessageBoxButtons buttons, MessageBoxIcon icon, int legacyError);

    /// <summary>
    /// Shows the alerts the services raise, through a handler that can be swapped (e.g. to hold
    /// alerts back while work runs in the background).
    /// </summary>
    public interface IAlertService
    {
        /// <summary>
        /// Alerts go to a message box again.
        /// </summary>
        void SetDefaultAlertHandler();

        /// <summary>
        /// Alerts go to handler until another is set.
        /// </summary>
        void RegisterAlertHandler(AlertHandler handler);

        DialogResult Alert(string caption, string prompt, MessageBoxButtons buttons, MessageBoxIcon icon, int legacyError);
    }

    /// <summary>
    /// The application's alert service.
    /// </summary>
    public class AlertService : IAlertService
    {
        private static readonly AlertService sInstance = new AlertService();
        private volatile AlertHandler myHandler;

        private AlertService()
        {
            myHandler = ShowMessageBox;
        }

        public static AlertService Instance
        {
            get { return sInstance; }
        }

        public void SetDefaultAlertHandler()
        {
            myHandler = ShowMessageBox;
        }

        public void RegisterAlertHandler(AlertHandler handler)
        {
            myHandler = handler ?? ShowMessageBox;
        }

        public DialogResult Alert(string caption, string prompt, MessageBoxButtons buttons, MessageBoxIcon icon, int legacyError)
        {
            return myHandler(caption, prompt, buttons, icon, legacyError);
        }

        private static DialogResult ShowMessageBox(string caption, string prompt, MessageBoxButtons buttons, MessageBoxIcon icon, int legacyError)
        {
            string text = legacyError != 0 ? prompt + "\n\n(" + legacyError + ")" : prompt;
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
