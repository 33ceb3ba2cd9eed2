using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;

namespace Intuit.Dalvevik.Quaroria.Service.Fuego
{
    ///<summary>
    /// Shows the player's messages (a refused or missing answer) in a tooltip under the field; one
    /// shows at a time.
    ///</summary>
    public class FuegoToolTip : IToolTip
    {
        private ToolTip myToolTip;

        ///<summary>Closes the message shown and opens this one under the control; a width of 0 leaves the tooltip its own width.</summary>
        public void ShowTooltip(Control UIControl, string message, int width)
        {
            HideTooltip();
            myToolTip = new ToolTip { Content = message, PlacementTarget = UIControl, Placement = PlacementMode.Bottom };
            if (width > 0)
            {
                myToolTip.Width = width;
            }

            myToolTip.IsOpen = true;
        }

        ///<summary>Closes the message shown.</summary>
        public void HideTooltip()
        {
            if (myToolTip != null)
            {
                myToolTip.IsOpen = false;
                myToolTip = null;
            }
        }
    }
}
