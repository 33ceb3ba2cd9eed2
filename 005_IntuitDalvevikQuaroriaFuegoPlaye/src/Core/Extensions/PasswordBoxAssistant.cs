/*
 * Attached properties that let a PasswordBox be data-bound through BoundPassword, since
 * PasswordBox.Password is not a dependency property. Setting PasswordBindingAllowed to true hooks
 * the box's PasswordChanged event. Typing then copies the text into BoundPassword, and a new
 * BoundPassword value coming from the binding is written into the box. UpdatingPassword marks a
 * copy that came from the box, so it is not written back. PasswordBindingAllowed must already be
 * true when a BoundPassword change arrives, or that value is ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Extensions
{
   public static class PasswordBoxAssistant
    {
        public static readonly DependencyProperty BoundPassword = DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxAssistant), new PropertyMetadata(string.Empty, OnBoundPasswordChanged));
        public static readonly DependencyProperty PasswordBindingAllowed = DependencyProperty.RegisterAttached("PasswordBindingAllowed", typeof(bool), typeof(PasswordBoxAssistant), new PropertyMetadata(false, OnPasswordBindingAllowedChanged));
        /// <summary>
        /// Private flag kept per box. It is true only while HandlePasswordChanged is pushing the
        /// box's text into BoundPassword.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword = DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxAssistant), new PropertyMetadata(false));

        public static string GetBoundPassword(DependencyObject obj)
        {
            return (string)obj.GetValue(BoundPassword);
        }

        public static void SetBoundPassword(DependencyObject obj, string value)
        {
            obj.SetValue(BoundPassword, value);
        }

        private static void OnBoundPasswordChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = obj as PasswordBox;
            if (passwordBox == null || !GetPasswordBindingAllowed(passwordBox))
            {
                return;
            }
            // Detaching before setting Password stops the PasswordChanged raised by that
            // assignment from calling HandlePasswordChanged again. The handler is attached again
            // afterwards, so exactly one subscription remains.
            passwordBox.PasswordChanged -= HandlePasswordChanged;

            var newPassword = (string)e.NewValue;

            // When the change came from the box itself, the box already holds this text, so it is
            // not assigned again.
            if (!GetUpdatingPassword(passwordBox))
            {
                passwordBox.Password = newPassword;
            }

            passwordBox.PasswordChanged += HandlePasswordChanged;
        }

        public static void SetPasswordBindingAllowed(DependencyObject obj, bool value)
        {
            obj.SetValue(PasswordBindingAllowed, value);
        }

        public static bool GetPasswordBindingAllowed(DependencyObject ojb)
        {
            return (bool)ojb.GetValue(PasswordBindingAllowed);
        }

        private static void OnPasswordBindingAllowedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = obj as PasswordBox;

            if (passwordBox == null)
            {
                return;
            }
            var oldAllow = (bool)e.OldValue;
            var allow = (bool)e.NewValue;

            // The handler is removed only when the old value was true and added only when the new
            // value is true, so each box has at most one subscription.
            if (oldAllow)
            {
                passwordBox.PasswordChanged -= HandlePasswordChanged;
            }

            if (allow)
            {
                passwordBox.PasswordChanged += HandlePasswordChanged;
            }
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            if (passwordBox == null) return;

            // The flag is set around the write because SetValue runs OnBoundPasswordChanged at
            // once. That handler sees the flag and skips writing the same text back into the box.
            SetUpdatingPassword(passwordBox, true);
            SetBoundPassword(passwordBox, passwordBox.Password);
            SetUpdatingPassword(passwordBox, false);
        }

        private static bool GetUpdatingPassword(DependencyObject obj)
        {
            return (bool)obj.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject obj, bool value)
        {
            obj.SetValue(UpdatingPassword, value);
        }
    }
}
