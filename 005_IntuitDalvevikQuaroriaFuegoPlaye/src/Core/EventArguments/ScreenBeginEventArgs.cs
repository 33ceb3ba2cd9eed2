/*
 * Event data for the start of a screen, giving its screen id and topic.
 */
using System;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments
{
    public class ScreenBeginEventArgs : System.EventArgs
    {
        public string ScreenID { get; set; }
        public string Topic { get; set; }

    }
}
