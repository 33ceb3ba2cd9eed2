using System;
using System.Windows;
using System.Windows.Media;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Walks the WPF visual tree.
    /// </summary>
    public static class VisualTreeHelpers
    {
        /// <summary>
        /// The nearest visual ancestor of element (or element itself) of the type; null if none.
        /// </summary>
        public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
        {
            while (element != null && !type.IsInstanceOfType(element))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element;
        }
    }
}
