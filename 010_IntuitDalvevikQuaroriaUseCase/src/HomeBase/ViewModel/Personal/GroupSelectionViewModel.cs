/*
 * Lets the user pick a personal return type and routes the next step from that pick. The view
 * binds its choice to ReturnTypeSelection, and the NavigateFromReturnTypeSelectView command reads
 * it when run. For US1040PER it publishes a new-return command with the 1040 template; for
 * anything else it asks the base class to switch to the PrepareW21099 view. A W21099ViewModel is
 * created with this object and exposed for binding.
 */
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal
{
    public class GroupSelectionViewModel : TaxReturnManagerBaseViewModel
    {
        private RelayCommand myNavigateFromGroupSelectView;
        private ReturnType myReturnType;
        /// <summary>
        /// Built once in the constructor and exposed only through a getter, so W21099VM returns the
        /// same instance for this view model's lifetime.
        /// </summary>
        private W21099ViewModel myW21099ViewModel;
        
        public GroupSelectionViewModel()
        {
            myW21099ViewModel = new W21099ViewModel();
        }

        #region Data Binding Properties
        public ReturnType ReturnTypeSelection
        {
            get { return myReturnType; }
            set {
                    // The change notification is raised on every set, even when the value has not
                    // changed.
                    myReturnType = value;
                    // let the flat data bind to the update
                    OnPropertyChanged("ReturnTypeSelection");
                }
        }
        public W21099ViewModel W21099VM
        {
            get { return myW21099ViewModel; }
        }
        #endregion       
        #region ExecuteNavigateFromStartJourney
        public ICommand NavigateFromReturnTypeSelectView
        {
            get
            {
                if (myNavigateFromGroupSelectView == null)
                {
                    // Created on first read and cached, so every binding gets the same command
                    // object.
                    myNavigateFromGroupSelectView = new RelayCommand(() => ExecuteNavigateFromReturnTypeSelectView());
                }
                return myNavigateFromGroupSelectView;
            }
        }

        private void ExecuteNavigateFromReturnTypeSelectView()
        {
            Logger.Instance().Trace("ExecuteNavigateFromReturnTypeSelectView");

            // Any value other than US1040PER (the default) goes to the PrepareW21099 view.
            if (ReturnType.US1040PER == ReturnTypeSelection)
            {
                // The return is created in New mode from the 1040 template; the handler of the
                // published command does the actual creation.
                NewTaxReturnEventArgs e = new NewTaxReturnEventArgs(TemplateIdConfig.TemplateId1040, TaxReturnMode.New);
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this, e);
            }
            else
            {
                ActivateTRMViewEventArgs t = new ActivateTRMViewEventArgs(TRMView.PrepareW21099);
                ActivateTRMView(this, t);
            }
        }
        #endregion
    }
}
