using System;

namespace Intuit.Dalvevik.Quaroria.Service.Authentication
{
    ///<summary>
    /// The heading of the password menu item.
    ///</summary>
    public enum PasswordHeaderTextEnum
    {
        Password,
    }

    ///<summary>
    /// Tells the menu that the return's password state changed.
    ///</summary>
    public class PasswordChangeArgs : EventArgs
    {
        public PasswordHeaderTextEnum PasswordText { get; set; }
    }
}
