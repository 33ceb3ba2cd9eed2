using System.Windows;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities
{
   
    /// <summary>
    /// The order decides each member's numeric value, so new members go at the end.
    /// </summary>
    public enum HelpType
    {
        UnknownHelpType,
        TaxHelpType,
        GovInstructionsHelpType,
        ProgramHelpType,
        HyperHelpType,
        FaqHelpType,
        AppFaqHelpType,
        TaxHandbookType,
        IrsPubsType,
        
        SupportingDocumentsHelpType,
        
        HotTopicsHelpType,
        QuickAnswersHelpType,
        CrossReferenceHelpType,
        StaticHtmlPageHelpType,   
        /// <summary>
        /// The only help type that links to an external address instead of help content.
        /// </summary>
        HyperToUrl  /// This is for hyper's with external urls.
    }
   
    public interface IHelp    
    {
        /// <summary>
        /// Shows Help in browser or popup based on the type and ShowPopup flag
        /// </summary>
        /// <param name="type"> HelpType - HotTopics/Knowledge base</param>
        /// <param name="screenId"> Id of the linked screen</param>
        /// <param name="showPopup">ShowPopup Flag, Shows Popup if True </param>
        void DisplayHelp(HelpType type, string screenId,bool showPopup);
    }
}
