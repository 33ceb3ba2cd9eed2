using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Fields.Behavior
{
    /// <summary>
    /// This behavior is used to show the Editing state of Secret Input Field.
    /// </summary>
    public class SecretInputFieldEditingBehavior : System.Windows.Interactivity.Behavior<PasswordBox>
    {
        PasswordBox passwordBox;

        public static readonly DependencyProperty InputFieldTemplateProperty =
                DependencyProperty.Register("InputFieldTemplate",
                typeof(ViewModelBase), typeof(SecretInputFieldEditingBehavior),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty InputFieldBindingProperty =
                DependencyProperty.Register("InputFieldBinding",
                typeof(string), typeof(SecretInputFieldEditingBehavior),
                new FrameworkPropertyMetadata(null));

        IAssetVisualTemplate assetVm;

        public ViewModelBase InputFieldTemplate
        {
            get { return (ViewModelBase)GetValue(InputFieldTemplateProperty); }
            set { SetValue(InputFieldTemplateProperty, value); }
        }

        public string InputFieldBinding
        {
            get { return (string)GetValue(InputFieldBindingProperty); }
            set { SetValue(InputFieldBindingProperty, value); }
        }

        /// <summary>
        ///  On Attaching, get the asset view model and subscribe to the
        ///  validation and dispose notifications.
        /// </summary>
        protected override void OnAttached()
        {
            // Read once at attach time; a later change to InputFieldTemplate does not reach
            // assetVm.
            assetVm = InputFieldTemplate as IAssetVisualTemplate;
            passwordBox = AssociatedObject;

            //Subscribing to get notified when the screen is validated or disposed.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.ScreenValidation, DisplayValidationError);
            // Both subscriptions are undone only by this broadcast, not by detaching, so the
            // behavior stays reachable from the broadcaster until the screen is disposed.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);

            base.OnAttached();

            //Attach the events
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        }

        /// <summary>
        /// On lost focus, setting the DOCUMENT with modified value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            // Without a view model exposing IAssetVisualTemplate, or without its DataManager, the
            // typed secret is never stored.
            if (assetVm != null && assetVm.DataManager != null)
            {
                // The whole current password is written on every focus loss, even when unchanged.
                assetVm.DataManager.SetDataValue(InputFieldBinding, passwordBox.Password);
            }
        }

        /// <summary>
        /// Dispose and Unsubscrbe
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            // Unsubscribe the Events
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.ScreenValidation, DisplayValidationError);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);

            // Runs after the broadcaster unsubscribes, so a second dispose broadcast does not call
            // this again.
            passwordBox.LostFocus -= AssociatedObject_LostFocus;
        }

        /// <summary>
        /// This event is invoked when the screen is validated for errors 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DisplayValidationError(object sender, EventArgs e)
        {
            CrossFieldValidationEventArgs args = e as CrossFieldValidationEventArgs;

            // Broadcasts on this channel that carry other argument types are ignored.
            if (args == null)
            {
                return;
            }

            // Read dynamically so each item can be indexed by "ref" and "message" without a fixed
            // element type; a missing key or null value fails at run time, not compile time.
            dynamic validationErrorsArray = args.ValidationErrorsArray;

            if (validationErrorsArray != null)
            {
                foreach (dynamic item in validationErrorsArray)
                {
                    // The "ref" value is compared with braces stripped, so "{a.b}" and "a.b" both
                    // match an InputFieldBinding of "a.b"; every brace anywhere in the string is
                    // removed, not just the outer pair.
                    dynamic tempMessage = item["ref"].ToString().Replace("{", "");
                    tempMessage = tempMessage.Replace("}", "");

                    // Only errors whose ref equals this field's binding exactly (case-sensitive)
                    // are shown here; other fields handle the rest. Several matching errors each
                    // call ShowToolTip in turn.
                    if (passwordBox != null && tempMessage == InputFieldBinding)
                    {
                        ToolTipHelper.ShowToolTip(passwordBox, item["message"].ToString());
                    }
                }
            }
        }
    }
}
