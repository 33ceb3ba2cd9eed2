using System;


namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase
{
    /// <summary>
    /// Event arguments carrying the tax return manager view to activate.
    /// </summary>
    public class ActivateTRMViewEventArgs : EventArgs
    {
        /// <summary>
        /// Without an argument the view to activate is Normal.
        /// </summary>
        public ActivateTRMViewEventArgs()
        {
            NewView = TRMView.Normal;
        }

        public ActivateTRMViewEventArgs(TRMView view)
        {
            NewView = view;
        }

        // the new view to activate
        public TRMView NewView
        {
            get;
            set;
        }
    }
}
