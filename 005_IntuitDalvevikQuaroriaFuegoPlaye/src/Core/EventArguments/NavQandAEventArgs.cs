/*
 * Event data that carries one choice asset for a question-and-answer navigation event.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments
{
    public class NavQandAEventArgs : EventArgs
    {
        #region Properties

        public IChoiceAsset ChoiceAsset { get; set; }

        #endregion Properties
    }
}
