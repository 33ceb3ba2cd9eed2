/*
 * Event data for a failed required-field check: the error message and the binding of the field.
 */
using System;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments
{
    public class RequiredFieldValidationEventArgs : EventArgs
    {
        #region Properties

        public string ErrorMessage { get; set; }
        public string Binding { get; set; }

        #endregion Properties
    }
}
