/*
 * Maps a return's status text to the icon path shown in the small-business file list. Only "Check
 * E-file Status Now" gets StatusPendingIcon. The accepted, rejected, printed and not-filed texts,
 * as well as null or empty text, get BlankImagePath.
 */
using System;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Kernel;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    public class FileListSmallBizBaseViewModel : FileListViewModel
    {
        /// <summary>
        /// Comparisons are exact and case-sensitive. Text that matches none of the branches, such
        /// as "return accepted", returns an empty string rather than a path.
        /// </summary>
        public override String GetIconPath(String statusText)
        {
            string imgPath = string.Empty;
            if (statusText == "Return Accepted")
            {
                imgPath = BlankImagePath;
            }
            else if (statusText == "Return Rejected")
            {
                imgPath = BlankImagePath;
            }
            else if (statusText == "Check E-file Status Now")
            {
                imgPath = StatusPendingIcon;
            }
            else if (statusText == "Return Printed for Filing")
            {
                imgPath = BlankImagePath;
            }
            else if (statusText == "Not Printed or E-filed" || String.IsNullOrEmpty(statusText))
            {
                imgPath = BlankImagePath;
            }
            return imgPath;
        }
    }
}
