/*
 * Formats and validates a WPF TextBox's input through an asset template's data manager. The
 * TextBox is meant to have its paste, text-input, key-down and focus events routed to the public
 * handlers here. Paste, typing and Space all go through AddText: any selection is removed, the new
 * text is inserted at the caret, FormatText has the data manager reformat the whole value, and the
 * caret moves past the inserted text plus any symbols formatting added. Delete and Backspace are
 * done by hand without reformatting. On focus loss the text is formatted again and stored with
 * SetDataValue, and any error is shown in a tooltip.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Fuego.Player.Templates.Behavior.Formatters
{
    public class Formatter
    {
        #region Fields
        /// <summary>
        /// The TextBox every handler reads and writes; its Tag holds the attribute name passed to
        /// the data manager.
        /// </summary>
        private TextBox myTextBox;
        /// <summary>
        /// Supplies the template Type (single- or multi-line) and the DataManager that formats and
        /// stores values.
        /// </summary>
        private IAssetVisualTemplate inputVM;
        #endregion

        #region Constructor


        /// <summary>
        /// Both navigation subscriptions hide any open tooltip when a screen begins or ends, so a
        /// validation message does not stay on screen after leaving it.
        /// </summary>
        public Formatter(TextBox textBox, IAssetVisualTemplate inputVM, INavigationManager navManager)
        {
            myTextBox = textBox;
            if (navManager != null)
            {
                navManager.ScreenEnd += delegate
                {
                    ToolTipHelper.HideToolTip();
                };
                navManager.ScreenBegin += delegate
                {
                    ToolTipHelper.HideToolTip();
                };
            }
            this.inputVM = inputVM;
        }
        #endregion

        #region Properties
        public TextBox TextBox
        {
            get
            {
                return myTextBox;
            }
            set
            {
                myTextBox = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Used to drop paste and typed input when the box is disabled or read-only.
        /// </summary>
        public bool CanBeEdited
        {
            get
            {
                return myTextBox.IsEnabled && !myTextBox.IsReadOnly;
            }
        }

        /// <summary>
        /// Removes the selected range only when it lies inside the current text, then puts the
        /// selection start back where the range began so the next insert lands there.
        /// </summary>
        void ClearSelectedText()
        {
            if (myTextBox != null && myTextBox.SelectionLength > 0)
            {
                int selectionLenght = myTextBox.SelectionLength;
                int selectionStart = myTextBox.SelectionStart == 0 ? 0 : myTextBox.SelectionStart;

                if (myTextBox.Text.Length >= selectionStart + selectionLenght)
                {
                    myTextBox.Text = myTextBox.Text.Remove(selectionStart, selectionLenght);
                }
                myTextBox.SelectionStart = myTextBox.SelectionStart = selectionStart;
            }
        }

        /// <summary>
        /// The built-in paste is always cancelled. Non-empty text is re-entered through HandlePaste
        /// so it gets the same formatting as typing. Any exception is logged at Info level with its
        /// inner message and stack trace, and the paste is cancelled.
        /// </summary>
        public void _OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            //If this edit box cannot be edited do not process the paste
            if (!CanBeEdited)
            {
                e.CancelCommand();
                return;
            }

            var stringFormats = e.DataObject.GetFormats();
            // Asks for plain text only, whatever formats the clipboard offers.
            e.FormatToApply = DataFormats.Text;
            try
            {
                var pastedText = e.DataObject.GetData(DataFormats.Text, true) as string;

                if (!string.IsNullOrEmpty(pastedText))
                {
                    HandlePaste(pastedText);
                    e.CancelCommand();
                    e.Handled = true;
                }
                else
                {
                    e.CancelCommand();
                }
            }
            catch (Exception err)
            {
                StringBuilder logMsg = new StringBuilder("Intuit.Dalvevik.Map.UI.Editing.Formatter: Exception caught in _OnPaste. ").Append(err.Message);
                if (err.InnerException != null)
                {
                    logMsg.Append("; ").Append(err.InnerException.Message);
                }

                Logger.Instance().Info(logMsg + "\n" + err.StackTrace);
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Each character goes through AddText on its own, so the value is reformatted after every
        /// character, as if it were typed.
        /// </summary>
        public virtual void HandlePaste(string pastedText)
        {
            if (string.IsNullOrEmpty(pastedText))
            {
                return;
            }

            char[] characters = pastedText.ToCharArray();
            // Single-line templates accept pasted text only if it has no line breaks once trailing
            // newline characters are trimmed. For example, "42\r\n" pastes as "42", but "4\n2"
            // only shows the tooltip and inserts nothing.
            if (inputVM.Type == AssetTemplateTypes.SingleLineText)
            {
                string trimmedText = pastedText.TrimEnd(System.Environment.NewLine.ToCharArray());
                if (string.IsNullOrEmpty(trimmedText))
                {
                    return;
                }

                int lineFeedCount = trimmedText.Count(t => (t == '\n'));
                int carriageReturnCount = trimmedText.Count(t => (t == '\r'));
                if (lineFeedCount == 0 && carriageReturnCount == 0)
                {
                    characters = trimmedText.ToCharArray();
                }
                else
                {
                    ToolTipHelper.ShowToolTip(myTextBox, "The pasted text contains multiple lines, please paste a single line of text.");
                    return;
                }
            }
            foreach (char pastedChar in characters)
            {
                string key = new String(pastedChar, 1);
                AddText(key);
            }
        }

        /// <summary>
        /// Works on a copy of the text with the new characters inserted at the caret and gives that
        /// copy to FormatText. The caret is saved first because assigning Text resets it.
        /// </summary>
        public void AddText(String text)
        {
            if (text.Length == 0)
            {
                return;
            }

            // Check if any text will be overwritten
            ClearSelectedText();

            if (myTextBox != null)
            {
                //If the paste is happening in the end the TextChanged event will not fire
                //Therefore we need to manually format the new information
                int currentCaretIndex = myTextBox.CaretIndex; // Store the current caret index before inserting anything so it can be placed there later

                //Apply insert and format data using the data manager
                var failtoInsert = myTextBox.Text.Insert(currentCaretIndex, text);
                int Increament = 0;
                // Format the text
                FormatText(failtoInsert, out Increament);

                // Now set the caret index so it stays where the user positioned their cursor when editing text
                // Get the new end index (start + length of pasted text+width of special symbol for format(eg. % symbol))
                myTextBox.CaretIndex = currentCaretIndex + text.Length + Increament;
            }
        }

        /// <summary>
        /// Sets Text only when the data manager reports success and returns a value. On failure the
        /// box keeps its old text, so the inserted characters are dropped.
        /// </summary>
        private void FormatText(string appendedText, out int increament)
        {
            if (myTextBox == null)
            {
                increament = 0;
                return;
            }

            int currentCaretIndex = myTextBox.CaretIndex;
            int tempIncreament = 0;
            var attributeName = TextBox != null ? (TextBox.Tag as string) : String.Empty;
            if (inputVM != null && inputVM.DataManager != null)
            {
                var result = inputVM.DataManager.FormatDataValue(attributeName, appendedText);

                if (result.Status)
                {
                    string formattedValue = GetFormattedValue(result);
                    if (formattedValue != null)
                    {
                        // Compares against the text as it was before the insert, so a difference
                        // of 1 is just the inserted character. Only the extra beyond that counts
                        // as added symbols: going from "12" to "123%" gives 2, so 1 is reported.
                        int increament1 = formattedValue.Length - myTextBox.Text.Length;
                        if (increament1 > 1)
                        {
                            tempIncreament = increament1 - 1;
                        }

                        myTextBox.Text = formattedValue.ToString();
                    }
                }
            }
            increament = tempIncreament;
        }

        /// <summary>
        /// Deserializes the result's JSON content and returns its "value" entry as a string, or
        /// null when there is no such entry.
        /// </summary>
        private string GetFormattedValue(SetDataValueResult result)
        {
            var serializer = Ioc.Resolve<IJsonSerializer>();
            dynamic resultdesirialize = serializer.DeserializeInto(null, result.Content);
            dynamic deserialize = null;

            if (resultdesirialize != null && resultdesirialize["value"] != null)
            {
                return resultdesirialize["value"].ToString();
            }

            return deserialize;
        }

        /// <summary>
        /// Marks every non-empty input as handled, so the TextBox never inserts text by itself.
        /// Text gets in only through AddText, and only when the box is editable. Tab characters are
        /// swallowed.
        /// </summary>
        public void _PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text))
            {
                if (CanBeEdited && e.Text != ("\t"))
                {
                    // Currently a Map can contain a templte of type SingleLineText and MultiLineText
                    // These templates are both rendered using textBox
                    // A carriage return in a single line text stops the editing.
                    if (inputVM.Type == AssetTemplateTypes.SingleLineText && e.Text == "\r")
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        AddText(e.Text);
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selecting everything on focus makes the next typed or pasted text replace the whole
        /// value through ClearSelectedText.
        /// </summary>
        public void _GotFocus(object sender, RoutedEventArgs e)
        {
            //Select whatever text is in the input when it gets focus
            if (myTextBox != null && myTextBox.Text.Length > 0)
            {
                myTextBox.SelectAll();
            }
        }

        /// <summary>
        /// Runs only when the TextBox has a non-empty Tag to use as the attribute name. The text is
        /// reformatted before it is stored.
        /// </summary>
        public void _LostFocus(object sender, RoutedEventArgs e)
        {
            var attributeName = myTextBox != null ? (myTextBox.Tag as string) : String.Empty;
            //Update the collection with the updated text
            if (inputVM != null && inputVM.DataManager != null && myTextBox != null && !string.IsNullOrEmpty(attributeName))
            {
                int incresed = 0;
                FormatText(myTextBox.Text, out incresed);
                var result = inputVM.DataManager.SetDataValue(attributeName, myTextBox.Text);

                if (!result.Status)
                {
                    var elem = sender as TextBox;
                    if (elem != null)
                    {
                        // Shows the data manager's error message, from result.Content, next to the
                        // box that raised the event.
                        ToolTipHelper.ShowToolTip(elem, result.Content);
                    }

                    e.Handled = true;
                }
                else
                {
                    // If the input has changed then update the content
                    ToolTipHelper.HideToolTip();
                    // On success, tells listeners which items apply, read from the JSON of the
                    // same result.
                    EventBroadcaster.Instance.Publish(BroadcasterConstants.Applicability, this, new Core.EventArguments.ApplicabilityEventArgs() { ApplicableItems = JSONHelper.GetApplicableItems(ref result) });
                }
            }
        }

        /// <summary>
        /// Any key press first hides the tooltip. Space goes through AddText so it is formatted
        /// like other input.
        /// </summary>
        public void _PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ToolTipHelper.HideToolTip();
            if (myTextBox == null)
            {
                return;
            }

            if (CanBeEdited)
            {

                if (e.Key == Key.Space)
                {
                    string key = " ";
                    AddText(key);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete || e.Key == Key.Back)
                {
                    //If text is selected then wipe the selection
                    if (myTextBox.SelectionLength > 0)
                    {
                        ClearSelectedText();
                        myTextBox.CaretIndex = myTextBox.SelectionStart;
                    }
                    else
                    {
                        int caretIndex = myTextBox.CaretIndex;

                        // Backspace needs a character before the caret and Delete needs one after
                        // it. Example: "abc" with the caret at 1: Backspace gives "bc" with the
                        // caret at 0, and Delete gives "ac" with the caret at 1. Backspace at 0 or
                        // Delete at the end changes nothing.
                        if ((caretIndex > 0 && e.Key == Key.Back) || (caretIndex >= 0 && e.Key == Key.Delete && caretIndex < myTextBox.Text.Length))
                        {
                            myTextBox.Text = myTextBox.Text.Remove((e.Key == Key.Back) ? caretIndex - 1 : caretIndex, 1);
                            myTextBox.CaretIndex = (e.Key == Key.Back) ? caretIndex - 1 : (caretIndex <= myTextBox.Text.Length) ? caretIndex : myTextBox.Text.Length;

                        }
                    }

                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
