/*
 * Shows cross-field validation errors for this field by reading the errors array from the event
 * arguments, normalizing each error's ref and binding values, and comparing them with the field
 * asset's binding. When either one matches, the error's message becomes ErrorMessage.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class FieldTemplateBaseVM : ViewModelBase
    {
        #region Private Methods

        /// <summary>
        /// On error, when there is data loaded for this field, it finds the specific field related errors and displays them.
        /// </summary>
        private void DisplayValidationError(object sender, EventArgs e)
        {
            // Event arguments of any other type leave ErrorMessage unchanged.
            CrossFieldValidationEventArgs targetE = e as CrossFieldValidationEventArgs;
            if (targetE == null)
            {
                return;
            }

            dynamic errors = targetE.ValidationErrorsArray;
            if (errors != null)
            {
                dynamic errorRef, errorBinding;
                //The error type is not known, so its values are read dynamically
                foreach (dynamic error in errors)
                {
                    // Entries without a ref are skipped entirely.
                    if (error["ref"] != null && error["ref"].ToString() != null)
                    {
                        // Braces are stripped so that "{a.b}" becomes "a.b" and can be compared
                        // with the bare binding.
                        errorRef = error["ref"].ToString().Replace("{", "");
                        errorRef = errorRef.Replace("}", "");

                        // A binding is also required, even when the ref alone would match.
                        if (error["binding"] != null && error["binding"].ToString() != null)
                        {
                            errorBinding = error["binding"].ToString().Replace("{", "");
                            errorBinding = errorBinding.Replace("}", "");

                            // Every matching message overwrites the previous one, so the last
                            // match wins.
                            if (errorBinding == fieldAsset.Binding || errorRef == fieldAsset.Binding)
                            {
                                if (error["message"] != null)
                                    ErrorMessage = error["message"].ToString();
                            }
                        }
                    }
                }
            }

        }

        #endregion
    }
}
