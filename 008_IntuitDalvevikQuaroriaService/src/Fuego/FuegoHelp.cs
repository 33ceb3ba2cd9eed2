using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;

namespace Intuit.Dalvevik.Quaroria.Service.Fuego
{
    ///<summary>
    /// Passes the player's help requests (a help link in an interview text) to the program's help service.
    ///</summary>
    public class FuegoHelp : IHelp
    {
        ///<summary>Shows the help topic the link names (the player asks only for a link's topic), as the program shows a help keyword.</summary>
        public void DisplayHelp(HelpType type, string screenId, bool showPopup)
        {
            Help.HelpService.Instance.DisplayHelp(Help.HelpType.Keyword, screenId, showPopup);
        }
    }
}
