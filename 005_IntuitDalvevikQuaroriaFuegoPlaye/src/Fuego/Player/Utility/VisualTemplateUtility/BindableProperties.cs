/*
 * Lets a binding supply a TextBlock's rich-text runs. The attached Inlines property holds a
 * sequence of Inline objects, and its change callback replaces the TextBlock's whole Inlines
 * collection with that sequence. GetInlines and SetInlines are extension accessors over the same
 * property.
 */
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Fuego.Player.Utility.VisualTemplateUtility
{
    /// <summary>
    /// Utility class to store attached properties
    /// </summary>
    public static class BindableProperties
    {
        public static readonly DependencyProperty InlinesProperty
            = DependencyProperty.RegisterAttached(
                "Inlines",
                typeof(IEnumerable<Inline>),
                typeof(BindableProperties),
                new PropertyMetadata(OnInlinesChanged));

        /// <summary>
        /// Runs on every change of the attached value and does nothing on objects other than a
        /// TextBlock. The clear happens first, so a null new value, or one that is not an
        /// IEnumerable of Inline, leaves the TextBlock empty.
        /// </summary>
        private static void OnInlinesChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = source as TextBlock;

            if (textBlock != null)
            {
                // Clear existing inlines.
                textBlock.Inlines.Clear();

                // Retrieve the new value.
                var inlines = e.NewValue as IEnumerable<Inline>;

                // Add the inlines to the TextBlock.
                if (inlines != null)
                {
                    textBlock.Inlines.AddRange(inlines);
                }
            }
        }

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static IEnumerable<Inline> GetInlines(this TextBlock textBlock)
        {
            return (IEnumerable<Inline>)textBlock.GetValue(InlinesProperty);
        }
        
        public static void SetInlines(this TextBlock textBlock, IEnumerable<Inline> inlines)
        {
            textBlock.SetValue(InlinesProperty, inlines);
        }
    }
}
