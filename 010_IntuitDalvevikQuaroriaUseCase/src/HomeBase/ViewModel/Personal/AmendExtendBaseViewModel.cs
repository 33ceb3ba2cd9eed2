/*
 * Adds to the individual file list a command that starts a new return from the configured 1040
 * template id. It publishes that return as a NewTaxReturn command with the mode supplied by the
 * subclass.
 */
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal
{
    public class AmendExtendBaseViewModel : FileListIndividualBaseViewModel
    {
        private RelayCommand myStartNew1040ReturnCommand;

        #region StartNew1040ReturnCommand property
        public ICommand StartNew1040ReturnCommand
        {
            get
            {
                if (myStartNew1040ReturnCommand == null)
                {
                    // Created on first read and reused on later reads.
                    myStartNew1040ReturnCommand = new RelayCommand(() =>
                                                                       {
                                                                           ExecuteStartNew1040ReturnCommand();
                                                                       });
                }
                return myStartNew1040ReturnCommand;
            }
        }

        private void ExecuteStartNew1040ReturnCommand()
        {
            // GetReturnMode is virtual, so ExtendViewModel publishes Extension and AmendViewModel
            // publishes Amend with the same template id.
            var newTaxReturnEventArgs = new NewTaxReturnEventArgs(TemplateIdConfig.TemplateId1040, GetReturnMode());
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this, newTaxReturnEventArgs);
        }

        #endregion StartNew1040ReturnCommand property

    }
}
