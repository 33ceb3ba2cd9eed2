/*
 * Event data for a screen: its view definition, the player context and its data as a JSON string,
 * all given as public fields.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.EventArguments
{
    public class FuegoPlayerScreenDetailsArgs : EventArgs
    {
        public IViewDefinition ViewDefinition;
        public Context Context;
        public string DataJson;
    }
}
