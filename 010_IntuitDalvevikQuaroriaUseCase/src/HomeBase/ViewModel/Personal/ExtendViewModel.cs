/*
 * Extension variant of the individual file list: it exposes a fixed subtitle for binding and
 * overrides GetReturnMode so that the open and new-return events built in the base classes carry
 * TaxReturnMode.Extension.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal
{
    public class ExtendViewModel : AmendExtendBaseViewModel
    {
        #region Fields

        public const string MyExtensionSubTitle = "Unable to finish your tax return by April 18, 2016? No problem, make a selection below and we'll help you file an extension.";

        #endregion

        public string ExtensionSubTitle
        {
            get
            {
                return MyExtensionSubTitle;
            }
        }

        protected override TaxReturnMode GetReturnMode()
        {
            return TaxReturnMode.Extension;
        }
    }
}
