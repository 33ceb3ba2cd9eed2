using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Hosts documents as tabs (DockContainer.Items); a tab whose IsDragEnabled is set can be
    /// dragged out of the tab strip into a window of its own (DockContainer.PopupItems).
    /// </summary>
    public class DockManagerControl : ContentControl
    {
        public DockManagerControl()
        {
            DockContainer = new DockContainer();
            Content = DockContainer;
        }

        public DockContainer DockContainer { get; private set; }
    }

    /// <summary>
    /// The tab strip of a DockManagerControl and the windows its tabs were dragged into.
    /// </summary>
    public class DockContainer : TabControl
    {
        private Point? myDragStart;

        public DockContainer()
        {
            PopupItems = new ObservableCollection<Window>();
            PreviewMouseLeftButtonDown += (sender, e) => myDragStart = e.GetPosition(this);
            PreviewMouseLeftButtonUp += (sender, e) => myDragStart = null;
            PreviewMouseMove += OnPreviewMouseMove;
        }

        /// <summary>
        /// The windows holding tabs dragged out; each window's Content is its DockManagerItem.
        /// </summary>
        public ObservableCollection<Window> PopupItems { get; private set; }

        public new DockManagerItem SelectedItem
        {
            get { return base.SelectedItem as DockManagerItem; }
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            DockManagerItem item = base.SelectedItem as DockManagerItem;
            if (myDragStart == null || e.LeftButton != MouseButtonState.Pressed || item == null || !item.IsDragEnabled)
            {
                return;
            }
            Point at = e.GetPosition(this);
            if (at.X >= 0 && at.Y >= 0 && at.X <= ActualWidth && at.Y <= ActualHeight)
            {
                return;
            }
            myDragStart = null;
            PopOut(item, PointToScreen(at));
        }

        /// <summary>
        /// Moves the tab into a window of its own; closing the window drops it from PopupItems.
        /// </summary>
        private void PopOut(DockManagerItem item, Point screenPosition)
        {
            Items.Remove(item);
            item.Template = PopupTemplate;
            Window window = new Window
            {
                Title = Convert.ToString(item.Header),
                Content = item,
                Left = screenPosition.X,
                Top = screenPosition.Y,
                Width = Math.Max(ActualWidth, 400),
                Height = Math.Max(ActualHeight, 300),
                Owner = Window.GetWindow(this)
            };
            window.Closed += (sender, e) => PopupItems.Remove(window);
            PopupItems.Add(window);
            window.Show();
        }

        /// <summary>
        /// Shows a tab's content (not its header) once it is out of the tab strip.
        /// </summary>
        private static readonly ControlTemplate PopupTemplate = new ControlTemplate(typeof(DockManagerItem))
        {
            VisualTree = new FrameworkElementFactory(typeof(ContentPresenter))
        };
    }

    /// <summary>
    /// A document tab of a DockManagerControl, known by its Key.
    /// </summary>
    public class DockManagerItem : TabItem
    {
        public string Key { get; set; }

        /// <summary>
        /// The tab's own record of being the active tab (kept apart from WPF's selection).
        /// </summary>
        public bool IsTabSelected { get; set; }

        public bool IsDragEnabled { get; set; }

        /// <summary>
        /// The position the tab was given in the strip.
        /// </summary>
        public int TabItemIndex { get; set; }

        /// <summary>
        /// Raised when the tab becomes the selected one.
        /// </summary>
        public event RoutedEventHandler Selected
        {
            add { AddHandler(Selector.SelectedEvent, value); }
            remove { RemoveHandler(Selector.SelectedEvent, value); }
        }

        /// <summary>
        /// True when the tab's content is a command target that can execute the command.
        /// </summary>
        public bool CanExecute(string messageKey)
        {
            ICommandTarget target = Content as ICommandTarget;
            return target != null && target.CanExecute(messageKey, EventArgs.Empty);
        }

        public bool Execute(string messageKey)
        {
            ICommandTarget target = Content as ICommandTarget;
            return target != null && target.Execute(messageKey, EventArgs.Empty);
        }
    }
}
