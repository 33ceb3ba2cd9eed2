using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters.VisualTemplateConverters
{
    /// <summary>
    /// Class for calculating panel width for across content.
    /// </summary>
    public class PanelWidthCalculator : IMultiValueConverter
    {
        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // The parameter is four '-'separated margins; only the first and fourth (left and
            // right) count.
            String[] marginvalues = parameter.ToString().Split('-');
            double otherwidth = 0;
            double parentwidth = 700;
            if (values != null && values.Count() == 2 && values[1] != null && marginvalues.Count() == 4)
            {
                // The second value is an item count; each item uses left plus right margin, so 3
                // items with "10-0-0-5" take 45.
                otherwidth = Int32.Parse(values[1].ToString()) * (Int32.Parse(marginvalues[0]) + Int32.Parse(marginvalues[3]));
            }

            // Null values throw here; without a first value the default of 700 is returned,
            // ignoring the margins.
            if (values.Count() > 0 && values[0] != null)
            {
               // For example a parent width of 700 with 45 used by margins gives 655.
               parentwidth = double.Parse(values[0].ToString()) - otherwidth;
            }

            return parentwidth;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            return null;
        }

    }
}
