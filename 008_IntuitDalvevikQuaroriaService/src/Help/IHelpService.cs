namespace Intuit.Dalvevik.Quaroria.Service.Help
{
    ///<summary>
    /// The kinds of help the help service shows.
    ///</summary>
    public enum HelpType
    {
        UIHelp,
        WhatIs,
        TaxData,
        Keyword,
        XFlag,
        LivePageHelp,
    }

    ///<summary>
    /// Shows help.
    ///</summary>
    public interface IHelpService
    {
        ///<summary>Shows help of a kind on a key; popup shows it in a small window.</summary>
        void DisplayHelp(HelpType type, string key, bool popup);
    }
}
