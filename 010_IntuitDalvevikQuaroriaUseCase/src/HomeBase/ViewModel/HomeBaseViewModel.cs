/*
 * Holds the user control the home screen currently shows; assigning ViewContent raises a change
 * notification so a bound host swaps in the new control.
 */
using Intuit.Dalvevik.Map.ViewModel;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    public class HomeBaseViewModel : ViewModelBase
    {
        private UserControl myViewContent;

        public UserControl ViewContent
        {
            get { return myViewContent; }
            set { myViewContent = value; OnPropertyChanged("ViewContent");}
        }
    }
}
