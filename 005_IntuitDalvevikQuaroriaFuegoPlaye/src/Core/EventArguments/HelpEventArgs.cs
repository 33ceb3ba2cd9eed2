/*
 * Event data for a help request: the PONID, screen id and topic, plus the help content as WPF
 * inline text items.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Documents;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments
{
    public class HelpEventArgs : System.EventArgs
    {
        public string PONID { get; set; }

        public ObservableCollection<Inline> InlineItems { get; set; }
        public string ScreenID { get; set; }
        public string Topic { get; set; }

    }
}
