/*
 * Picks the DataTemplate for a group view model from its IGroupVisualTemplate.Type, looking the
 * key up in the application-wide resources. It returns null when there is no Application, when the
 * item is not a group, or when the type has no case.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Fuego.Player.Utility.VisualTemplateUtility
{
    public class FuegoPlayerGroupTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var groupToRender = item as IGroupVisualTemplate;
            if (Application.Current == null) { return null; }
            if (groupToRender != null)
            {
                // There is no default branch, so an unlisted type falls through the switch to the
                // final null. Step groups use the key SubGroupVisualTemplate.
                switch (groupToRender.Type)
                {
                    case GroupTemplateTypes.Default:
                        return Application.Current.Resources["GroupVisualTemplate"] as DataTemplate;
                    case GroupTemplateTypes.Step:
                        return Application.Current.Resources["SubGroupVisualTemplate"] as DataTemplate;
                    case GroupTemplateTypes.Info:
                        return Application.Current.Resources["InfoVisualTemplate"] as DataTemplate;
                    case GroupTemplateTypes.QA:
                        return Application.Current.Resources["QAndAVisualTemplate"] as DataTemplate;
                    case GroupTemplateTypes.SummaryView:
                        return Application.Current.Resources["SummaryVisualTemplate"] as DataTemplate;
                    case GroupTemplateTypes.Gateway:
                        return Application.Current.Resources["GatewayVisualTemplate"] as DataTemplate;
                }
            }
            return null;

        }
    }
}
