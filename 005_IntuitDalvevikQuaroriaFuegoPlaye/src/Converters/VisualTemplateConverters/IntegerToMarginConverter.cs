using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters.VisualTemplateConverters
{
    /// <summary>
    /// Converts integer to Thickness
    /// </summary>
    public class IntegerToMarginConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The parameter must be four integers joined by '-', as "1-0-2-0"; each is multiplied
            // by the bound value, so a value of 3 gives Thickness(3, 0, 6, 0).
            String[] marginvalues = parameter.ToString().Split('-');
            int intVal = 0;
            if (marginvalues.Count() == 4)
            {
                // A value that does not parse leaves intVal at 0, giving zero margins; a
                // non-integer parameter part throws from Int32.Parse.
                Int32.TryParse(value.ToString(), out intVal);
                return new Thickness(intVal * Int32.Parse(marginvalues[0]), intVal * Int32.Parse(marginvalues[1]), intVal * Int32.Parse(marginvalues[2]), intVal * Int32.Parse(marginvalues[3]));
            }
            // Any parameter without exactly four parts gives no margin.
            return new Thickness(0, 0, 0, 0);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }


    }
}
