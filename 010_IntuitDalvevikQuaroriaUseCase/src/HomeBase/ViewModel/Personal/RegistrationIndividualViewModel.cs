/*
 * A registration view model for individuals that adds nothing of its own; it only passes the
 * navigation object to RegistrationBaseViewModel, which reads its community tag.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Service.Registration;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.WinForm;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal
{
    public class RegistrationIndividualViewModel : RegistrationBaseViewModel
    {
        public RegistrationIndividualViewModel(IUserControlNavigation navigation)
            : base(navigation)
        {
        }
    }
}
