using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Intuit.Dalvevik.Map.UI.Wpf;

namespace Intuit.Dalvevik.Map.UI
{
    /// <summary>
    /// Small WPF view helpers.
    /// </summary>
    public static class WpfHelpers
    {
        /// <summary>
        /// Once the pending layout is done, scrolls the ScrollViewer that holds element to the
        /// offsets (so a view put in element's place starts at them).
        /// </summary>
        public static void DelayedResetScrollPosition(DependencyObject element, double horizontalOffset, double verticalOffset)
        {
            ScrollViewer viewer = VisualTreeHelpers.GetAncestorByType(element, typeof(ScrollViewer)) as ScrollViewer;
            if (viewer == null)
            {
                return;
            }
            viewer.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                viewer.ScrollToHorizontalOffset(horizontalOffset);
                viewer.ScrollToVerticalOffset(verticalOffset);
            }));
        }
    }
}
