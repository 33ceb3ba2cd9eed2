/*
 * Event data for cross-field validation; the errors are untyped, so receivers cast them.
 */
using System;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments
{
    public class CrossFieldValidationEventArgs : EventArgs
    {
        public Object ValidationErrorsArray { get; set; }
    }
}
