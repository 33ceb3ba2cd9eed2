using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// Create the confirmation dialog when using the quick delete from the grid.
    /// </summary>
    public interface IDeleteReturnConfirmationDialogFactory
    {
        /// <summary>
        /// fullFileName is the return file that the dialog asks the user to confirm deleting.
        /// </summary>
        DeleteReturnConfirmationDialog GetDialog(string fullFileName);
    }
}
