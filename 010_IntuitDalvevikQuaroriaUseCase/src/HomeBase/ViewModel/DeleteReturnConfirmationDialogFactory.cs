/*
 * Default factory that builds a new delete-confirmation dialog for the given return's full file
 * name on each call.
 */
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    class DeleteReturnConfirmationDialogFactory : IDeleteReturnConfirmationDialogFactory
    {
        public DeleteReturnConfirmationDialog GetDialog(string fullFileName)
        {
            return new DeleteReturnConfirmationDialog(fullFileName);
        }
    }
}
