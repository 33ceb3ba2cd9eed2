/*
 * Backs the individual return manager screen, adding Amend and Extend navigation commands and
 * fixed texts for the extension prompt and the continue button. Each command is a RelayCommand
 * created on first access of its property and reused afterwards. Running a command logs a trace
 * and asks the inherited ActivateTRMView to show the matching TRM view.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    using System.Windows;
    using System.Windows.Input;

    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Mediator;

    using UseCase;

    internal class TaxReturnManagerIndividualViewModel : Personal.FileListIndividualBaseViewModel
    {
        #region Yield To Federal

        private RelayCommand myNavigateToAmendViewCommand;

        private RelayCommand myNavigateToExtendViewCommand;

        #endregion
        
        /// <summary>
        /// It is static and not reassigned in this class, so every instance shows the same prompt
        /// text.
        /// </summary>
        static string myExtensionFilingDatePrompt = "File an extension if you can't finish your return by April 18th.";

        public string ExtensionFilingDatePrompt
        {
            get
            {
                return myExtensionFilingDatePrompt;
            }
        }
        
        /// <summary>
        /// The public setters let callers replace the texts set in the constructor, but neither
        /// setter raises a property change.
        /// </summary>
        public string ContinueButtonContent { get; set; }
        public string ToolTipContent { get; set; }
        
        public TaxReturnManagerIndividualViewModel()
        {
            ContinueButtonContent = "Continue";
            ToolTipContent = "Continue";
        }

        #region Yield To Federal

        public ICommand NavigateToAmendView
        {
            get
            {
                // Because the command is created lazily, bindings that read the property
                // repeatedly get the same command instance.
                if (myNavigateToAmendViewCommand == null)
                {
                    myNavigateToAmendViewCommand = new RelayCommand(() =>
                    {
                        ExecuteNavigateToAmendView();
                    });
                }
                return myNavigateToAmendViewCommand;
            }
        }

        private void ExecuteNavigateToAmendView()
        {
            Logger.Instance().Trace("ExecuteNavigateToAmendView");
            ActivateTRMViewEventArgs navigationArg = new ActivateTRMViewEventArgs(TRMView.Amend);
            ActivateTRMView(this, navigationArg);
        }

        #endregion

        #region Extend Navigation

        public ICommand NavigateToExtendView
        {
            get
            {
                if (myNavigateToExtendViewCommand == null)
                {
                    myNavigateToExtendViewCommand = new RelayCommand(() =>
                    {
                        ExecuteNavigateToExtendView();
                    });
                }
                return myNavigateToExtendViewCommand;
            }
        }

        /// <summary>
        /// This follows the amend path, differing only in the trace text and the TRMView.Extend
        /// target.
        /// </summary>
        private void ExecuteNavigateToExtendView()
        {
            Logger.Instance().Trace("ExecuteNavigateToExtendView");
            ActivateTRMViewEventArgs navigationArg = new ActivateTRMViewEventArgs(TRMView.Extend);
            ActivateTRMView(this, navigationArg);
        }

        #endregion
    }
}
