/*
 * Writes a combo box's selected value into a data manager under the key held in the box's Tag, and
 * shows cross-field validation errors on that box. Each selection change subscribes this instance
 * to the screen-validation and dispose broadcasts and records the box and its key. A validation
 * broadcast focuses the box and shows a tooltip for any error whose ref or binding matches the
 * key. The dispose broadcast removes both subscriptions, and losing focus hides the tooltip.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using System.Windows.Controls;
using System.Windows;
using System;
using System.Windows.Data;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Fields.Behavior
{
    public class ComboBoxFieldEditingBehavior
    {
        /// <summary>
        /// Placeholder entry; choosing it stores an empty string instead of this text.
        /// </summary>
        private const string defaultSelectionText = "Select...";
        private ComboBox Control;
        private String Binding = "";
        /// <summary>
        /// On Selection change event of the combobox set the data
        /// value in the DataManager
        /// </summary>
        /// <param name="dataManager"></param>
        public void SetComboBoxSelection(IDataManager dataManager, ComboBox comboBox, SelectionChangedEventArgs e)
        {
            // A null box returns at once, so nothing is subscribed and no value is written.
            if (comboBox != null)
            {
                //Event handler for the cross validation
                EventBroadcaster.Instance.Subscribe(BroadcasterConstants.ScreenValidation, DisplayValidationError);
                EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);

                comboBox.LostFocus += new RoutedEventHandler(comboBox_LostFocus);
                // A non-string Tag leaves Binding null, so validation errors never match this box,
                // though the value below is still stored under Tag.ToString().
                Binding = comboBox.Tag as String;
                Control = comboBox;

                if (dataManager != null)
                {
                    // Make sure we have the binding key
                    if (comboBox.Tag != null)
                    {
                        // Because && binds tighter than ||, this clears the value when the
                        // placeholder is picked or when nothing was added (e.g. the selection was
                        // cleared).
                        if (e != null && e.AddedItems.Count > 0 && e.AddedItems[0].ToString() == defaultSelectionText ||
                            e != null && e.AddedItems.Count == 0)
                        {
                            dataManager.SetDataValue(comboBox.Tag.ToString(), String.Empty);
                        }
                        else if (e.AddedItems != null && e.AddedItems.Count > 0)
                        {
                            // A ChoiceItemEntry stores its Value, a string stores itself, and any
                            // other item type stores an empty string.
                            var row = e.AddedItems[0] as Object;
                            var value = string.Empty;
                            if(row is Utility.DataGridUtilities.ChoiceItemEntry)
                            {
                                var cell = row as Utility.DataGridUtilities.ChoiceItemEntry;
                                if (cell != null)
                                {
                                    value = cell.Value;
                                }
                            }
                            else if (row is String)
                            {
                                value = row as String;
                            }
                            dataManager.SetDataValue(comboBox.Tag.ToString(), value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes the events.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            // Removes both subscriptions made in SetComboBoxSelection, so later broadcasts no
            // longer reach this instance.
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.ScreenValidation, DisplayValidationError);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);
        }

        /// <summary>
        /// Handles the LostFocus event of the comboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void comboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ToolTipHelper.HideToolTip();
        }

        /// <summary>
        /// Ignores broadcasts whose arguments are not CrossFieldValidationEventArgs.
        /// </summary>
        private void DisplayValidationError(object sender, EventArgs e)
        {
            var args = e as CrossFieldValidationEventArgs;
            if (args == null)
            {
                return;
            }

            dynamic errors = args.ValidationErrorsArray;
            if (errors != null)
            {
                foreach (dynamic validation in errors)
                {
                    // Each error entry is read by its "ref", "binding" and "message" keys; braces
                    // are stripped so "{Amount}" matches a Tag of "Amount".
                    dynamic refValue = validation["ref"].ToString().Replace("{", "").Replace("}", "");
                    dynamic bindingValue = validation["binding"].ToString().Replace("{", "").Replace("}", "");
                    // Either the ref or the binding matching is enough, and only after a selection
                    // change has set Control.
                    if (Control != null && bindingValue == Binding || Control != null && refValue == Binding)
                    {
                        Control.Focus();
                        ToolTipHelper.ShowToolTip(Control, validation["message"].ToString());
                    }
                }
            }
        }
    }
}
