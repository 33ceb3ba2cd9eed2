using System;

namespace Intuit.Dalvevik.Quaroria
{
    /// <summary>
    /// Asks the main window to switch between the tax return (interview) view and forms mode.
    /// </summary>
    public class SwitchActiveModeEventArgs : EventArgs
    {
        public enum Mode
        {
            TaxReturn,
            Forms,
            FormsMode = Forms,
            OpenForms = Forms
        }

        public SwitchActiveModeEventArgs(Mode mode)
        {
            ActiveMode = mode;
        }

        public Mode ActiveMode { get; private set; }
    }
}
