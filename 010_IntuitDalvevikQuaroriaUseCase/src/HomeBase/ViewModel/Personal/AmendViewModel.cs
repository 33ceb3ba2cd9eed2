namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal
{
    /// <summary>
    /// NOTE: needs to go through TRM command mediator architecture for 1040PY return for TaxReturnManager.Open()
    /// </summary>
    public class AmendViewModel : AmendExtendBaseViewModel
    {
        /// <summary>
        /// The button and tooltip text are set once in the constructor; these properties raise no
        /// change notification.
        /// </summary>
        public AmendViewModel()
        {
            ContinueButtonContent = "Amend";
            ToolTipContent = "Amend";
        }

        #region properties

        public string ContinueButtonContent
        {
            get;
            set;
        }

        public string ToolTipContent
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Both opening and starting returns from this screen go through the Amend mode.
        /// </summary>
        protected override TaxReturnMode GetReturnMode()
        {
            return TaxReturnMode.Amend;
        }
    }
}
