/*
 * Narrows a list of actions to the back action shown on the left: a new list holding at most the
 * first action whose Value is 'prev', ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters.VisualTemplateConverters
{
    public class LeftActionsConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value or one that is not a List of IAction gives an empty list rather than
            // null.
            List<IAction> actions = value as List<IAction>;
            List<IAction> returnactions = new List<IAction>();
            if (actions != null)
            {
                foreach (IAction tempAction in actions)
                {
                    if (tempAction.Value != null && tempAction.Value.ToLower() == "prev")
                    {
                        returnactions.Add(tempAction);
                        // Stops at the first match, so duplicate 'prev' actions add only one
                        // entry.
                        break;
                    }
                }
            }
            return returnactions;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
