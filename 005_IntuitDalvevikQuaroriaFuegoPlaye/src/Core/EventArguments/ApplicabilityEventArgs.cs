/*
 * Event data that carries a map from string keys to applicability flags.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments
{
    public class ApplicabilityEventArgs : EventArgs
    {
        public Dictionary<string, bool> ApplicableItems { get; set; }

    }
}
