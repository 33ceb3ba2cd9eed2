namespace Intuit.Dalvevik.Quaroria.Service.Printer
{
    ///<summary>
    /// What is preselected when the print window opens.
    ///</summary>
    public enum PrintSelections
    {
        Nothing,
    }

    ///<summary>
    /// Prints the return and saves it as PDF.
    ///</summary>
    public interface IPrintManager
    {
        ///<summary>Sets the manager up for the active return.</summary>
        void Initialize();

        ///<summary>Prints; selectedOnly limits the output to the active form.</summary>
        void ShowPrintWindow(PrintSelections selection, bool selectedOnly);

        ///<summary>Saves as PDF; selectedOnly limits the output to the active form.</summary>
        void ShowSaveWindow(PrintSelections selection, bool selectedOnly);
    }
}
