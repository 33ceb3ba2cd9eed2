using System;

namespace Intuit.Dalvevik.Quaroria.Service.EasyStep.Upgrade
{
    ///<summary>
    /// Tells whether the interview shows the upgrade screen.
    ///</summary>
    public class UpgradeScreenStatusArgs : EventArgs
    {
        ///<summary>Gets or sets a value indicating whether the upgrade screen is shown.</summary>
        public bool IsUpgradeScreen { get; set; }
    }
}
