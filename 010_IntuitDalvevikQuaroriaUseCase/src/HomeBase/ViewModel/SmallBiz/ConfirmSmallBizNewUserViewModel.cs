namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using Intuit.Dalvevik.Map;
    using MessageBox = System.Windows.MessageBox;

    /// <summary>
    /// View Model for 'Are You New to TurboTax Small Biz and Self Employed?' Screen
    /// </summary>
    public class ConfirmSmallBizNewUserViewModel : LeadByQBBaseViewModel
    {
        private bool myIsNewUser = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmSmallBizNewUserViewModel" /> class.
        /// </summary>
        public ConfirmSmallBizNewUserViewModel()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether [new user].
        /// </summary>
        public bool IsNewUser
        {
            get { return myIsNewUser; }

            set
            {
                myIsNewUser = value;
                OnPropertyChanged("IsNewUser");
            }
        }



        /// <summary>
        /// Executes continue command.
        /// </summary>
        protected override void ExecuteContinueCommand()
        {
            Logger.Instance().Trace("Continue from 'Are You New to TTBiz?' Screen");            
            ActivateTRMViewEventArgs args = null;

            // If user is a new user
            if (IsNewUser)
            {                    
                // then Exercise the workflow
                args = new ActivateTRMViewEventArgs(TRMView.StartLeadByQB);
            }
            else // not a new user
            {
                // so found no data to transfer
                args = new ActivateTRMViewEventArgs(TRMView.TransferNoPYFileFound);
            }

            // Both branches assign args, so this check always passes.
            if (args != null)
            {
                ActivateTRMView(this, args);
            }
        }
    }
}
