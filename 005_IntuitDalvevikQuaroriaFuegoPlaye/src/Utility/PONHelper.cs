/*
 * Handles a click routed from a hyperlink in help text. It takes the link's TargetName as the help
 * key and shows it through the shell's PONHelp service when one is registered. It then reports the
 * click, with the inline collection and screen id, to the navigation manager. A click whose source
 * isn't a Hyperlink is ignored.
 */
using System.Windows.Documents;
using System.Windows;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public static class PONHelper
    {
        public static void RaiseHelp(object sender, RoutedEventArgs e, ObservableCollection<Inline> inlines, INavigationManager navManager, string screenID)
        {
            Hyperlink h = e.Source as Hyperlink;
            if (h != null)
            {
                string s = h.TargetName;
                IHelp help = FuegoPlayerShell.PONHelp;
                if (help != null)
                {
                    help.DisplayHelp(HelpType.HyperHelpType, s, true);
                }

                // Called even when no help service exists, so navManager must be non-null here.
                navManager.OnHelpLinkClicked(s, inlines, screenID);
            }
        }      
    }
}
