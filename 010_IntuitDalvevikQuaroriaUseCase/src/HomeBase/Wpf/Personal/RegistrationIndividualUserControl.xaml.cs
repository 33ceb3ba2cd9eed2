/*
 * Hosts the registration form and hands itself to its view model.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.Personal
{
    /// <summary>
    /// The registration form: name, address, contact and the survey questions.
    /// </summary>
    public partial class RegistrationIndividualUserControl : UserControl, IUserControlNavigation
    {
        public RegistrationIndividualUserControl()
        {
            InitializeComponent();
            DataContext = new RegistrationIndividualViewModel(this);
        }

        /// <summary>
        /// A fixed tag that names this screen, required by IUserControlNavigation.
        /// </summary>
        public string LiveCommunityTag
        {
            get { return "registration"; }
        }
    }
}
