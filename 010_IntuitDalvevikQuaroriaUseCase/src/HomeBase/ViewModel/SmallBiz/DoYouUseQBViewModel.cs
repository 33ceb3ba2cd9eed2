namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System.Diagnostics;

    using Intuit.Dalvevik.Map;

    /// <summary>
    /// First wizard question: whether the business keeps its books in QuickBooks. The answer
    /// defaults to yes.
    /// </summary>
    public class DoYouUseQBViewModel : LeadByQBBaseViewModel
    {
        bool myBusinessUsedQB = true;

        public DoYouUseQBViewModel()
        {
            // Empty
        }

        public bool BusinessUsedQB
        {
            get
            {
                return myBusinessUsedQB;
            }
            set
            {
                myBusinessUsedQB = value;
                OnPropertyChanged("BusinessUsedQB");
            }
        }

        protected override void ExecuteContinueCommand()
        {
            Logger.Instance().Trace("Continue from 'Do You Use QB?' Screen");

            // Both branches assign a value, so the null check below always passes on this screen.
            ActivateTRMViewEventArgs navigationArgs = null;
            if (BusinessUsedQB)
            {
                // Yes, business uses QB. Ask user for confirmation to import their biz info.
                navigationArgs = new ActivateTRMViewEventArgs(TRMView.ImportBizInfo);
            }
            else
            {
                // No, Business does not use QB. Navigate user to choose an entity type.
                navigationArgs = new ActivateTRMViewEventArgs(TRMView.GroupSelect);
            }

            if (navigationArgs != null)
            {
                ActivateTRMView(this, navigationArgs);
            }
        }
    }
}
