/*
 * Shows and hides the shell's tooltip for a control, and the static IsError flag records whether
 * the error tooltip was last shown. When no tooltip service is registered, both calls do nothing
 * and leave IsError unchanged.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public static class ToolTipHelper
    {
        public static bool IsError { get; set; }

        public static void ShowToolTip(Control txtBox, string Message)
        {
            IToolTip toolTip = FuegoPlayerShell.ToolTip;
            if (toolTip != null)
            {
                IsError = true;
                toolTip.ShowTooltip(txtBox, Message, 0);
            }
        }

        public static void HideToolTip()
        {
            IToolTip toolTip = FuegoPlayerShell.ToolTip;
            if (toolTip != null)
            {
                IsError = false;
                toolTip.HideTooltip();
            }
        }
    }
}
