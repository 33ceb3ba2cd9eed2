/*
 * Decides whether the license agreement must be shown, supplies the license file path, and backs
 * the OK, Cancel and Print buttons of the license window. The license is shown only when a product
 * INI file enables it and no acceptance is stored in the preferences. OK stores "1" and Cancel
 * stores "0", so a cancelled license is offered again on a later start. Each button stores its
 * answer and sets UserAccepted before raising Close. Printing goes through a prompt published on
 * the mediator and raises PrintLicense with the chosen queue for the view to print.
 */
using System;
using System.Windows.Input;
using System.IO;
using System.Printing;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.UseCase.Startup.Properties;
using Intuit.Dalvevik.Quaroria.UseCase.Startup.Wpf;
using Intuit.Dalvevik.Map.Win32;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel
{
	/// <summary>
	/// View Model for license agreement
	/// </summary>
	public class LicenseViewModel : Intuit.Dalvevik.Map.ViewModel.ViewModelBase
	{
	    /// <summary>
        /// Event occurs when Close is done
        /// </summary>
        public virtual event EventHandler<EventArgs> Close = delegate {};

		public const String LICENSE_FILE_NAME = "license.rtf";
        private const String myProductAttributesFile = "PRD.INI";
        private const string ProductAttributesSection = "Attributes";
        private const int MaxEntrySize = 256;

        public bool UserAccepted { get; set; }

        private String myLicenseFilePath;

        public LicenseViewModel()
            : this(string.Empty)
        { }

        internal LicenseViewModel(string LicensePath)
        {
            // A null or empty argument falls back to license.rtf in the parent folder of the
            // calling assembly's directory.
            myLicenseFilePath = String.IsNullOrEmpty(LicensePath) ? DefaultFilePath : LicensePath; 
        }

        private String DefaultFilePath
        {
            get { return PathFinder.CombineWithAbsolutePathOfCallingAssembly(@"..\" + LICENSE_FILE_NAME); }
        }

        public String LicenseFilePath
        {
            get { return myLicenseFilePath; }
        }

	    internal bool LicenseFileExists
	    {
            // This checks the disk on every read, so the Print command's availability follows the
            // file appearing or disappearing.
            get { return File.Exists(LicenseFilePath);  }
	    }

        static public bool IsShowLicense()
        {
            // by default do not show license
            bool returnValue = false;

            // first, see if the product egine has disabled the command
            string sec = "";
            // GetPrivateProfileString fills this buffer, whose capacity caps the value read.
            System.Text.StringBuilder entry = new System.Text.StringBuilder(MaxEntrySize);
            var myAttributesFilePath = PathFinder.CombineWithAbsolutePathOfCallingAssembly(myProductAttributesFile);

            // The default is empty, so a missing key leaves the buffer empty and counts as "do not
            // show".
            NativeMethods.GetPrivateProfileString(ProductAttributesSection, "ShowLicenseAgreement", sec, entry, entry.Capacity, myAttributesFilePath);

            // A missing key, or any value starting with '0' such as "0" or "05", disables the
            // prompt. A value such as "1" goes on to the stored response.
            if (entry.Length == 0 || entry[0] == '0')
            {
                // do not show license
                return returnValue;
            }

            // next, see if there exists a stored user response
		    var prefs = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
		    var value = prefs.GetString("Intuit.Dalvevik.Quaroria.UseCase.Startup.LicenseAgreementResponse", String.Empty);

            // Example: with INI value 1 and a stored "1" from an earlier OK, this returns false. A
            // stored "0" from Cancel, or no stored answer yet, returns true.
            if (value.ToString() == "" || value.ToString() == "0")
		    {
		        returnValue = true;
		    }

		    return returnValue;
        }

        public void StoreUserLicenseResponse(string userResponse)
        {
            var prefs = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            prefs.SetString("Intuit.Dalvevik.Quaroria.UseCase.Startup.LicenseAgreementResponse", userResponse);
            // Writes the updated preferences back through the configuration manager, so
            // IsShowLicense can see the answer on a later start.
            ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, prefs);
        }

		#region OK Command

		private RelayCommand myOkCommand;

		public ICommand OkCommand
		{
			get
			{
				// The command is created on first access, and the same instance is returned
				// afterwards.
				if (myOkCommand == null)
					myOkCommand = new RelayCommand(() => ExecuteOK());
				return myOkCommand;
			}
		}

		private void ExecuteOK()
		{
            StoreUserLicenseResponse("1");

            UserAccepted = true;

            // Close is raised last because the view's handler reads UserAccepted to set its dialog
            // result.
            Close(this, new EventArgs());
        }

		#endregion

		#region Cancel Command

		private RelayCommand myCancelCommand;

		public ICommand CancelCommand
		{
			get
			{
				if (myCancelCommand == null)
					myCancelCommand = new RelayCommand(() => ExecuteCancel());
				return myCancelCommand;
			}
		}

		private void ExecuteCancel()
		{
            StoreUserLicenseResponse("0");

            UserAccepted = false;

            Close(this, new EventArgs());
        }

		#endregion

        #region Print Command

        private RelayCommand myPrintCommand;

        public ICommand PrintCommand
        {
            get {
                if (myPrintCommand == null)
                    myPrintCommand = new RelayCommand(() => ExecutePrint(), () => CanExecutePrint());
                return myPrintCommand;
            }
        }

        private bool CanExecutePrint()
        {
            return LicenseFileExists;
        }

        public virtual event EventHandler<PrintQueueEventArgs> PrintLicense = delegate { };

        private void ExecutePrint()
        {
            var pdlg = new System.Windows.Controls.PrintDialog();
            try
            {
                var proxy = new PrintDialogPromptProxy(pdlg);
                var rv = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", proxy, new EventArgs());

                // The mediator returns an object. Only a boolean true raises PrintLicense, passing
                // the queue selected in this same dialog instance. A null or false result prints
                // nothing.
                if ((rv != null) && (bool)rv)
                {
                    PrintLicense(this, new PrintQueueEventArgs(pdlg.PrintQueue));
                }
            }
            catch (Exception e)
            {
                // Failures are logged rather than thrown back to the command. This covers the
                // prompt, a non-boolean result failing the cast, and errors from PrintLicense
                // handlers, which run inside the try.
                Logger.Instance().Error(e);
            }
        }

        #endregion

	}

    /// <summary>
    /// Carries the print queue chosen in the print dialog from the view model to the view's print
    /// handler.
    /// </summary>
    public class PrintQueueEventArgs  : EventArgs
    {
        public PrintQueue DialogPrintQueue { get; set; }
        public PrintQueueEventArgs(PrintQueue pq)
        {
            DialogPrintQueue = pq;
        }
    }

}
