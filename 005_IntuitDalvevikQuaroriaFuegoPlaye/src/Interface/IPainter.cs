using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    /// <summary>
    /// Turns a view definition into a renderable view.
    /// </summary>
    public interface IPainter
    {
        /// <summary>
        /// This methods is responsible to paint the Views from the View Definition
        /// </summary>
        /// <param name="viewDefinition"></param>
        /// <returns></returns>
        dynamic Paint(IViewDefinition viewDefinition);

        /// <summary>
        /// Sets the Group Template Selector for the Painter
        /// </summary>
        /// <param name="selector"></param>
        void SetGroupTemplateSelector(DataTemplateSelector selector);
    }
}
