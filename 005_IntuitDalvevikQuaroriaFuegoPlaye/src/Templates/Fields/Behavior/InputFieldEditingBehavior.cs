/*
 * Attaches to a WPF TextBox and hands its text input, key-down, got-focus, lost-focus and paste
 * events to a Formatter. The Formatter is built once in OnAttached from the template and
 * navigation manager, so both must already be set by then. All five handlers share one busy flag,
 * and while one is running, nested events from the others are dropped. The behavior also listens
 * for screen validation broadcasts and shows a tooltip on the box when an error names this field's
 * binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Fuego.Player.Templates.Behavior.Formatters;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using System.Windows.Interactivity;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Fields.Behavior
{
    public class InputFieldEditingBehavior : System.Windows.Interactivity.Behavior<System.Windows.Controls.TextBox>
    {
        #region Fields

        /// <summary>
        /// Read once in OnAttached and cast to IAssetVisualTemplate; a value set after attaching
        /// never reaches the Formatter already built.
        /// </summary>
        public static readonly DependencyProperty InputFieldTemplateProperty = DependencyProperty.Register("InputFieldTemplate",
                                                                                                typeof(ViewModelBase),
                                                                                                typeof(InputFieldEditingBehavior),
                                                                                                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Matched by exact string equality against the binding named in validation events; a null
        /// binding matches only a null binding.
        /// </summary>
        public static readonly DependencyProperty InputFieldBindingProperty = DependencyProperty.Register("InputFieldBinding",
                                                                                       typeof(string),
                                                                                       typeof(InputFieldEditingBehavior),
                                                                                       new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Passed to the Formatter once in OnAttached and not read again.
        /// </summary>
        public static readonly DependencyProperty NavigationManagerProperty = DependencyProperty.Register("NavigationManager",
                                                                                                          typeof(INavigationManager),
                                                                                                          typeof(InputFieldEditingBehavior),
                                                                                                          new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Set to AssociatedObject in OnAttached; while it is null, the validation handler ignores
        /// every event.
        /// </summary>
        private TextBox textBox;

        /// <summary>
        /// Null until OnAttached, so each event handler checks it before forwarding.
        /// </summary>
        protected Formatter myFormatter;
        /// <summary>
        /// Busy flag shared by all five TextBox handlers; an event arriving while it is set is
        /// dropped, not queued.
        /// </summary>
        private bool myIsProcessing;

        #endregion

        #region Public Properties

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

        public INavigationManager NavigationManager
        {
            get { return (INavigationManager)GetValue(NavigationManagerProperty); }
            set { SetValue(NavigationManagerProperty, value); }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Returns the same instance the handlers use, or null before attaching.
        /// </summary>
        internal Formatter Formatter
        {
            get { return myFormatter; }
        }

        protected override void OnAttached()
        {
            // The as cast yields null instead of throwing, so a template without this interface
            // reaches the Formatter as null.
            var template = InputFieldTemplate as IAssetVisualTemplate;
            textBox = AssociatedObject;
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.ScreenValidation, DisplayValidationError);
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);
            // Built before the TextBox handlers are hooked below, so no event can reach a handler
            // before the Formatter exists.
            myFormatter = new Formatter(AssociatedObject, template, NavigationManager);
            base.OnAttached();
            AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.GotFocus += AssociatedObject_GotFocus;
            AssociatedObject.PreviewLostKeyboardFocus += AssociatedObject_PreviewLostKeyboardFocus;
            // Paste is caught through DataObject's pasting handler, not through a TextBox event.
            System.Windows.DataObject.AddPastingHandler(AssociatedObject, OnPaste);
        }

        /// <summary>
        /// Removes only the two broadcaster subscriptions; the TextBox handlers stay hooked until
        /// OnDetaching.
        /// </summary>
        private void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.ScreenValidation, DisplayValidationError);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);
        }

        private void DisplayValidationError(object sender, EventArgs e)
        {
            // One handler serves two argument types; the two checks are independent, so either or
            // neither may run.
            var validationArgs = e as RequiredFieldValidationEventArgs;
            if (validationArgs != null && textBox != null && validationArgs.Binding == InputFieldBinding)
            {
                textBox.BringIntoView();
                // Pumps queued window messages, such as the scrolling BringIntoView requested,
                // before the tooltip is placed.
                System.Windows.Forms.Application.DoEvents();
                ToolTipHelper.ShowToolTip(textBox, validationArgs.ErrorMessage);
            }

            var eventArgs = e as CrossFieldValidationEventArgs;
            if (eventArgs != null)
            {
                // Dynamic lets each element be indexed by "ref" and "message" at run time; a
                // missing key or wrong shape fails only when reached.
                dynamic errorArray = eventArgs.ValidationErrorsArray;
                if (errorArray != null)
                {
                    foreach (var error in errorArray)
                    {
                        // Strips braces so a ref of "{Amount}" becomes "Amount" and matches an
                        // InputFieldBinding of "Amount".
                        var errorMessage = error["ref"].ToString().Replace("{", "").Replace("}", "");
                        if (textBox != null && errorMessage == InputFieldBinding)
                        {
                            // Runs once for every matching error, so several errors for this field
                            // show their tooltips one after another in array order.
                            ToolTipHelper.ShowToolTip(textBox, error["message"].ToString());
                        }
                    }
                }
            }
        }

        private void AssociatedObject_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (myIsProcessing)
                return; // Re-entrancy. Not sure why/how but the text box gets into a weird state, with every keystroke coming in twice.
            // Set before the Formatter call, so events the Formatter sets off on this box come
            // back here and are dropped.
            myIsProcessing = true;
            if (myFormatter != null)
                myFormatter._LostFocus(sender, e);
            myIsProcessing = false;
        }

        /// <summary>
        /// Each handler is removed with the same method group it was added with, so the delegates
        /// match and are actually detached.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.ScreenValidation, DisplayValidationError);
            AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            AssociatedObject.PreviewLostKeyboardFocus -= AssociatedObject_PreviewLostKeyboardFocus;
            System.Windows.DataObject.RemovePastingHandler(AssociatedObject, OnPaste);
        }


        /// <summary>
        /// Virtual, so an override that does not call this base method also skips the busy-flag
        /// check.
        /// </summary>
        protected virtual void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (myIsProcessing)
                return; // Re-entrancy. Not sure why/how but the text box gets into a weird state, with every keystroke coming in twice.
            myIsProcessing = true;
            if (myFormatter != null)
                myFormatter._OnPaste(sender, e);
            myIsProcessing = false;
        }

        /// <summary>
        /// Forwards typed text to the Formatter's _PreviewTextInput under the shared busy flag; the
        /// event args are passed on unchanged.
        /// </summary>
        protected virtual void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (myIsProcessing)
                return; // Re-entrancy. Not sure why/how but the text box gets into a weird state, with every keystroke coming in twice.
            myIsProcessing = true;
            if (myFormatter != null)
                myFormatter._PreviewTextInput(sender, e);
            myIsProcessing = false;
        }


        /// <summary>
        /// Forwards key-down to the Formatter's _PreviewKeyDown under the same flag, ahead of the
        /// TextBox's own key handling.
        /// </summary>
        protected virtual void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (myIsProcessing)
                return; // Re-entrancy. Not sure why/how but the text box gets into a weird state, with every keystroke coming in twice.
            myIsProcessing = true;
            if (myFormatter != null)
                myFormatter._PreviewKeyDown(sender, e);
            myIsProcessing = false;
        }


        /// <summary>
        /// Forwards got-focus to the Formatter's _GotFocus, dropped if another handler is mid-call.
        /// </summary>
        protected virtual void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            if (myIsProcessing)
                return; // Re-entrancy. Not sure why/how but the text box gets into a weird state, with every keystroke coming in twice.
            myIsProcessing = true;
            if (myFormatter != null)
                myFormatter._GotFocus(sender, e);
            myIsProcessing = false;
        }

        #endregion
    }
}
