/*
 * One-way converter that builds a new action list without the "prev" action and leaves the source
 * list unchanged. Input that is not a List<IAction> gives an empty list, never null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters.VisualTemplateConverters
{
    public class RightActionsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var actionsList = value as List<IAction>;
            var newActionsList = new List<IAction>();
            if (actionsList != null)
            {
                foreach (var action in actionsList)
                {
                    // Actions with a null Value are dropped as well. The check ignores case, so
                    // [Next, Prev, PREV] becomes [Next].
                    if (action.Value != null && action.Value.ToLower() != "prev" )
                    {
                        newActionsList.Add(action);
                    }
                }
            }
           return newActionsList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
       
    }
}
