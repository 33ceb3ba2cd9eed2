using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities
{
    /// <summary>
    /// ToolTip interface used to show information of question/message to user
    /// </summary>
    public interface IToolTip
    {
        /// <summary>
        /// Shows Question/Message as tooltip
        /// </summary>
        /// <param name="UIControl">UI Control to which tooltip should be associated</param>
        /// <param name="message">Tooltip message</param>
        /// <param name="width">Width of the tooltip</param>
        void ShowTooltip(Control UIControl, string message,int width);
        /// <summary>
        /// Closes the tooltip
        /// </summary>
        void HideTooltip();
    }
}
