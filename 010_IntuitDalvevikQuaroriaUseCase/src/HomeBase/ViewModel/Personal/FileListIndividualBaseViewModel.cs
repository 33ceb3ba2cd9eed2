/*
 * Supplies the status-to-icon mapping for individual returns, which FileListViewModel calls while
 * it builds each row.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal
{
    public class FileListIndividualBaseViewModel : FileListViewModel
    {
        public override string GetIconPath(string statusText)
        {
            string iconImagePath = string.Empty;
            // Exact, case-sensitive match on the status text. An empty string gets the not-filed
            // icon, while null or any other text falls through to an empty path.
            switch (statusText)
            {
                case "Return Accepted":
                    iconImagePath = AcceptedIcon;
                    break;
                case "Return Rejected":
                    iconImagePath = RejectedIcon;
                    break;
                case "Check E-file Status Now":
                    iconImagePath = CheckEfileIcon;
                    break;
                case "Return Printed for Filing":
                    iconImagePath = PrintedForFilingIcon;
                    break;
                case "Not Printed or E-filed":
                case "":
                    iconImagePath = NotPrintedOrEfiledIcon;
                    break;
            }

            return iconImagePath;
        }
    }
}
