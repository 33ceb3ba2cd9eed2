/*
 * Event data that carries the player's Choice model whose text is to be rendered again.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments
{
    public class RerenderChoiceTextEventArgs : EventArgs
    {
        #region Properties

        public Choice Choice { get; set; }

        #endregion Properties
    }
}
