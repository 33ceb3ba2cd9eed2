/*
 * Packs a two-value multi-binding into a string dictionary. The "ModelGUID" entry holds the string
 * value of the first value's public instance property named "BindingInformation", and the
 * "SelectedOperation" entry holds the second value read as a string. ConvertBack returns null, so
 * the binding works in one direction only.
 */
using System;
using System.Windows.Data;
using System.Collections.Generic;
namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters
{
    public class MultiValueConverterConverter:IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string x, y;
            x = string.Empty;
            y = null;
            // The property is found by name rather than by a cast, so any type of first value
            // works. If it has no such property, x stays empty, and a value that isn't a string
            // gives null.
            foreach (System.Reflection.PropertyInfo pi in values[0].GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (pi.Name == "BindingInformation")
                {
                    x = pi.GetValue(values[0], null) as string;
                }
            }

            y = values[1] as string;

            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The dictionary is new, so both checks pass and both keys are always added, possibly
            // with null values.
            if (!dict.ContainsKey("ModelGUID"))
                dict.Add("ModelGUID", x);

            if (!dict.ContainsKey("SelectedOperation"))
                dict.Add("SelectedOperation", y);
            return dict;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
