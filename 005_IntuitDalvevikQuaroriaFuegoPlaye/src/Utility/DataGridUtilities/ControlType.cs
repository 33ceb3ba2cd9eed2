/*
 * Lists the kinds of WPF control a data grid cell can hold.
 */
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities
{
    public enum ControlType
    {
        Button,
        TextBlock,
        TextBox,
        ComboBox
    }
}
