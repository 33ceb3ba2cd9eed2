/*
 * Event data that carries the metadata of an image to show.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments
{
    public class ShowImageEventArgs : EventArgs
    {
        public IMetaData Metadata { get; set; }
    }
}
