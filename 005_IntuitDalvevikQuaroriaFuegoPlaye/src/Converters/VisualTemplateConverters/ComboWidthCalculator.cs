/*
 * Converts a collection of choice items into a pixel width for a combo box: the widest label
 * measured in 14-point Arial, never below 334.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Forms;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Converters.VisualTemplateConverters
{
    public class ComboWidthCalculator : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Any other value type gives null here, and the result falls back to the 334 minimum.
            ObservableCollection<ChoiceItem> _source = value as ObservableCollection<ChoiceItem>;
            int maxLengthString = 0;
            int attemp = 0;
            if (_source != null)
            {
                foreach (ChoiceItem source in _source)
                {
                    if (source != null)
                    {
                        // TextRenderer measures with GDI in pixels; e.g. labels 120 and 410 wide
                        // give 410, while labels 120 and 200 wide give 334.
                        attemp = TextRenderer.MeasureText(source.LabelText, new Font("Arial", 14)).Width;
                        if (attemp > maxLengthString)
                        {
                            maxLengthString = attemp;
                        }
                    }
                }
            }
            if (maxLengthString < 334)
            {
                maxLengthString = 334;
            }
            return maxLengthString;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }

    }
}
