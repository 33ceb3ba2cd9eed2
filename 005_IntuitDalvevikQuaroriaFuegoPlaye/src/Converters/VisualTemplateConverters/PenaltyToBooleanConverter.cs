/*
 * Multi-binding converter that reports whether a displayed amount counts as blank or zero. The
 * first bound value is turned into text, its dollar signs are removed, and it is trimmed. The
 * result is true when that text is empty or exactly "0". A second bound value may hold a modifier
 * list. ConvertBack returns null, so the converter only works from source to target.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters.VisualTemplateConverters
{
    public class PenaltyToBooleanConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A binding with no values at all is treated the same as a zero amount.
            if (values == null || !values.Any())
            {
                return true;
            }

            var defaultValue = values[0].ToString().Replace("$", "");
            var comparerValue = "0";

            if (values.Count() > 1)
            {
                var modifiers = values[1] as List<IModifier>;
                if (modifiers != null)
                {
                    foreach (var modifier in modifiers)
                    {
                        if (modifier.Type == "tag" && modifier.Value == "penalty")
                        {
                            comparerValue = "0";
                        }
                    }
                }
            }
            // Trimming comes after the "$" is removed, so "$ 0" becomes "0" and returns true,
            // while "$12.50" becomes "12.50" and returns false. The match is on exact text, so
            // "0.00" also returns false.
            defaultValue = defaultValue.Trim();
            if (defaultValue == comparerValue || string.IsNullOrEmpty(defaultValue))
            {
                return true;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
