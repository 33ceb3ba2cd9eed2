/*
 * Offers two ways to handle W21099 forms from the file list. The online path launches the URL
 * keyed "OnLine.QuickEmployerForms" and then activates the Normal TRM view. The desktop path
 * publishes a NewTaxReturn command with the W21099 template id from TemplateIdConfig. The class
 * also exposes fixed due-date texts for the view to bind.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Quaroria.Resources;
using System.Windows.Input;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// ViewModel for W21099 in File List
    /// </summary>
    public class W21099ViewModel : TaxReturnManagerBaseViewModel
    {
        #region Fields

        private const string myFreeFederalEfileDatesW2 = "Due by March 31, 2016";
        /// <summary>
        /// Must be a compile-time constant, since it initializes a const field; the text comes from
        /// the resource class.
        /// </summary>
        private const string myFreeFederalEfileDates1099 = StringResource.HOMEBASE1099FIELFDUESDATE;
        private const string myPrintToFileDueDate = "Due by March 2, 2016";
        /// <summary>
        /// Both commands are built lazily on first read and then reused.
        /// </summary>
        private RelayCommand myNavigateToOnlineView;
        private RelayCommand myNavigateToDesktopView;

        #endregion
        #region Commands

        public ICommand NavigateToOnlineView
        {
            get
            {
                if (myNavigateToOnlineView == null)
                {
                    myNavigateToOnlineView = new RelayCommand(() =>
                        {
                            ExecuteNavigateToOnlineView();
                        });
                }
                return myNavigateToOnlineView;
            }
        }

        private void ExecuteNavigateToOnlineView()
        {
            Logger.Instance().Trace(@"ExecuteNavigateToOnlineView");

            ExecuteLaunchURLCommand("OnLine.QuickEmployerForms");

            // Runs after the launch call and switches the TRM view to Normal.
            var eventArgs = new ActivateTRMViewEventArgs(TRMView.Normal);            
            ActivateTRMView(this, eventArgs);
        }

        public ICommand NavigateToDesktopView
        {
            get
            {
                if (myNavigateToDesktopView == null)
                {
                    myNavigateToDesktopView = new RelayCommand(() =>
                                                                       {
                                                                           ExecuteNavigateToDesktopView();
                                                                       });
                }
                return myNavigateToDesktopView;
            }
        }

        private void ExecuteNavigateToDesktopView()
        {
            Logger.Instance().Trace(@"ExecuteNavigateToDesktopView");
            
            // Uses TaxReturnMode.Default directly rather than GetReturnMode, so this path does not
            // follow a mode override.
            var newTaxReturnEventArgs = new NewTaxReturnEventArgs(TemplateIdConfig.TemplateIdW21099, TaxReturnMode.Default);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this, newTaxReturnEventArgs);
        }

        #endregion Commands


        #region properties

        /// <summary>
        /// Read-only wrappers so the view can bind to the constant due-date texts.
        /// </summary>
        public string FreeFederalEfileDatesW2
        {
            get
            {
                return myFreeFederalEfileDatesW2;
            }
        }

        public string FreeFederalEfileDates1099
        {
            get
            {
                return myFreeFederalEfileDates1099;
            }
        }

        public string PrintToFileDueDate
        {
            get
            {
                return myPrintToFileDueDate;
            }
        }

        #endregion properties

    }
}
