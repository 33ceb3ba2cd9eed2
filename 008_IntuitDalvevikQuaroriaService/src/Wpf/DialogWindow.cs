/*
 * Base window for the service's dialogs: a subclass sets Body and calls AddButton, and the window
 * sizes itself to its content and centres on its owner.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Service.Wpf
{
    ///<summary>
    /// The plain dialog the service views build on: a body above a row of buttons.
    ///</summary>
    public class DialogWindow : Window
    {
        private readonly DockPanel myRoot = new DockPanel { Margin = new Thickness(10) };
        private readonly StackPanel myButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        private readonly ContentControl myBody = new ContentControl();

        public DialogWindow(string title)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The buttons are docked at the bottom and added before the body, so the body, as the
            // last child, fills the rest of the panel.
            DockPanel.SetDock(myButtons, Dock.Bottom);
            myRoot.Children.Add(myButtons);
            myRoot.Children.Add(myBody);
            Content = myRoot;
        }

        ///<summary>Gets or sets the body.</summary>
        protected object Body
        {
            get { return myBody.Content; }
            set { myBody.Content = value; }
        }

        ///<summary>Adds a button; a non-null result closes the dialog with it.</summary>
        protected Button AddButton(string text, bool? result, RoutedEventHandler click)
        {
            // A true result makes the button respond to Enter and false to Escape; null gives a
            // button that does not close the dialog.
            Button button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(5, 10, 0, 0), IsDefault = result == true, IsCancel = result == false };
            if (click != null)
            {
                // The caller's handler is attached first, so it runs before DialogResult closes
                // the window.
                button.Click += click;
            }

            if (result.HasValue)
            {
                // Setting DialogResult closes the window, and it is only allowed on a window shown
                // with ShowDialog.
                button.Click += (s, e) => DialogResult = result;
            }

            myButtons.Children.Add(button);
            return button;
        }

        ///<summary>A label above an input.</summary>
        protected static StackPanel Labeled(string label, UIElement input)
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(0, 4, 0, 4) };
            panel.Children.Add(new TextBlock { Text = label });
            panel.Children.Add(input);
            return panel;
        }
    }
}
