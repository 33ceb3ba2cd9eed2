using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Quaroria.Service.Help;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Kernel;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// Base view model for the Tax Return Manager views.
    /// </summary>
    public class TaxReturnManagerBaseViewModel : HomeBaseCommonViewModel
    {
        #region Fields
        private RelayCommand myNavigateToNormalViewCommand;
        private RelayCommand<String> myHelpCommand;
        private RelayCommand myStartNewReturnCommand;
        #endregion

        #region Event handling
        /// <summary>
        /// Raised to activate another Tax Return Manager view.
        /// </summary>
        public event EventHandler<ActivateTRMViewEventArgs> ActivateTRMViewEvent = delegate { };

        /// <summary>
        /// Handles the navigation. Publises Event.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="args">The <see cref="ActivateTRMViewEventArgs"/> instance containing the event data.</param>
        public void ActivateTRMView(TaxReturnManagerBaseViewModel viewModel, ActivateTRMViewEventArgs args)
        {
            ActivateTRMViewEvent(viewModel, args);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Navigation to the Content Region
        /// </summary>
        public ICommand NavigateToNormalView
        {
            get
            {
                if (myNavigateToNormalViewCommand == null)
                {
                    // As with the other commands, it is created once on first access and then
                    // reused.
                    myNavigateToNormalViewCommand = new RelayCommand(() => { this.ExecuteNavigateToNormalView(); });
                }
                return myNavigateToNormalViewCommand;
            }
        }

        /// <summary>
        /// Command to launch program and task help
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                if (myHelpCommand == null)
                {
                    myHelpCommand = new RelayCommand<String>(o => { this.ExecuteProgramHelp(o); });
                }
                return myHelpCommand;
            }
        }

        /// <summary>
        /// Command to start a New Tax Return Scenario
        /// </summary>
        public ICommand StartNewReturnCommand
        {
            get
            {
                if (myStartNewReturnCommand == null)
                {
                    myStartNewReturnCommand = new RelayCommand(() => { this.ExecuteStartNewReturnCommand(); });
                }
                return myStartNewReturnCommand;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public TaxReturnManagerBaseViewModel()
        {
        }
        #endregion

        #region Event Handlers
        private void ExecuteNavigateToNormalView()
        {
            Logger.Instance().Trace("ExecuteNavigateToNormalView");
            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(TRMView.Normal);
            this.ActivateTRMView(this, args);
        }

        /// <summary>
        /// Programs the help button clicked handler.
        /// </summary>
        /// <param name="param">The help parameter.</param>
        private void ExecuteProgramHelp(String param)
        {
            HelpService.Instance.DisplayHelp(HelpType.WhatIs, param, false);
        }

        /// <summary>
        /// Starts a new tax return.
        /// </summary>
        protected virtual void ExecuteStartNewReturnCommand()
        {
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(String.Format("ExecuteStartNewReturnCommand"));

            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // A missing key counts as false, which publishes NewTaxReturn directly. When the key
            // is true, the new return waits for group selection.
            bool showGroupSelection = config.GetBoolean("Intuit.Dalvevik.Quaroria.UseCase.HomeBase.TaxReturnManager.ShowGroupSelection", false);
            if (showGroupSelection)
            {
                ExecuteNavigateToGroupSelectView();
            }
            else
            {
                // The mode comes from the overridable GetReturnMode, so subclasses change the
                // return type without changing this flow.
                NewTaxReturnEventArgs args = new NewTaxReturnEventArgs(GetReturnMode());
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this, args);
            }
        }

        /// <summary>
        /// Navigates to the group select view.
        /// </summary>
        protected void ExecuteNavigateToGroupSelectView()
        {
            Logger.Instance().Trace("ExecuteNavigateToGroupSelectView");
            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(TRMView.GroupSelect);
            this.ActivateTRMView(this, args);
        }

        /// <summary>
        /// Gets the new return mode.
        /// </summary>
        /// <returns></returns>
        protected virtual TaxReturnMode GetReturnMode()
        {
            return TaxReturnMode.PFStandardFed;
        }
        #endregion
    }
} // end namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
