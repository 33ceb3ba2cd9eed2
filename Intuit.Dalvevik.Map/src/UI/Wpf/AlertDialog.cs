/*
 * Builds a modal alert window from an AlertEventArgs. The caption becomes the title and the prompt
 * a wrapped text block. ButtonsOf turns the alert's Buttons value into an ordered list of
 * DialogResult values, and MakeButton makes each one into a button. A click writes that button's
 * value back into the alert's Result and sets the window's DialogResult, which ends ShowDialog.
 * The alert object is shared with the caller, who reads Result afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// A WPF window that shows an alert: its caption, prompt and buttons (with their override
    /// texts). The button pressed goes into the alert's Result.
    /// </summary>
    public class AlertDialog : Window
    {
        private readonly AlertEventArgs myAlert;

        public AlertDialog(AlertEventArgs alert)
        {
            myAlert = alert;
            Title = string.IsNullOrEmpty(alert.Caption) ? string.Empty : alert.Caption;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            // Buttons are added left to right in the order ButtonsOf gives, so YesNoCancel shows
            // Yes, No, Cancel.
            foreach (WinForms.DialogResult result in ButtonsOf(alert.Buttons))
            {
                buttons.Children.Add(MakeButton(result));
            }
            StackPanel panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = alert.Prompt, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, Margin = new Thickness(0, 0, 0, 12) });
            panel.Children.Add(buttons);
            Content = panel;
        }

        private Button MakeButton(WinForms.DialogResult result)
        {
            string text = result.ToString();
            // Only OK and Cancel can be relabelled; a null override keeps the enum name, so a
            // Retry button reads "Retry".
            if (result == WinForms.DialogResult.OK && myAlert.OkButtonTextOverride != null)
            {
                text = myAlert.OkButtonTextOverride;
            }
            else if (result == WinForms.DialogResult.Cancel && myAlert.CancelButtonTextOverride != null)
            {
                text = myAlert.CancelButtonTextOverride;
            }
            Button button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(6, 0, 0, 0) };
            // The OK or Yes button answers Enter, and the Cancel button answers Esc.
            button.IsDefault = result == WinForms.DialogResult.OK || result == WinForms.DialogResult.Yes;
            button.IsCancel = result == WinForms.DialogResult.Cancel;
            button.Click += (sender, e) =>
            {
                myAlert.Result = result;
                // OK, Yes, Retry and Ignore give true, while Cancel, No and Abort give false;
                // Result still records which one was pressed.
                DialogResult = result != WinForms.DialogResult.Cancel && result != WinForms.DialogResult.No && result != WinForms.DialogResult.Abort;
            };
            return button;
        }

        private static WinForms.DialogResult[] ButtonsOf(WinForms.MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case WinForms.MessageBoxButtons.OKCancel:
                    return new[] { WinForms.DialogResult.OK, WinForms.DialogResult.Cancel };
                case WinForms.MessageBoxButtons.AbortRetryIgnore:
                    return new[] { WinForms.DialogResult.Abort, WinForms.DialogResult.Retry, WinForms.DialogResult.Ignore };
                case WinForms.MessageBoxButtons.YesNoCancel:
                    return new[] { WinForms.DialogResult.Yes, WinForms.DialogResult.No, WinForms.DialogResult.Cancel };
                case WinForms.MessageBoxButtons.YesNo:
                    return new[] { WinForms.DialogResult.Yes, WinForms.DialogResult.No };
                case WinForms.MessageBoxButtons.RetryCancel:
                    return new[] { WinForms.DialogResult.Retry, WinForms.DialogResult.Cancel };
                // OK and any value not listed above get a single OK button.
                default:
                    return new[] { WinForms.DialogResult.OK };
            }
        }
    }
}
