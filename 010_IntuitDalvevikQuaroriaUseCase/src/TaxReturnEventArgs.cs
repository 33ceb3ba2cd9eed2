using System;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.UseCase
{
    /// <summary>
    /// How a created return is shown.
    /// </summary>
    public enum DisplayTaxReturnMode
    {
        View
    }

    /// <summary>
    /// The NewTaxReturn command: the group template to start from (empty: the user picks one),
    /// the mode, and a prior-year file to transfer from, if any.
    /// </summary>
    public class NewTaxReturnEventArgs : EventArgs
    {
        public NewTaxReturnEventArgs()
        {
        }

        public NewTaxReturnEventArgs(TaxReturnMode mode)
        {
            Mode = mode;
        }

        public NewTaxReturnEventArgs(string taxReturnTemplate, TaxReturnMode mode)
        {
            TaxReturnTemplate = taxReturnTemplate;
            Mode = mode;
        }

        public string TaxReturnTemplate { get; set; }

        public TaxReturnMode Mode { get; set; }

        public string TransferFilename { get; set; }
    }

    /// <summary>
    /// The OpenTaxReturn command: the file to open (empty: the user picks one), or TaxML data or
    /// a recovered copy to open instead.
    /// </summary>
    public class OpenTaxReturnEventArgs : EventArgs
    {
        public OpenTaxReturnEventArgs()
        {
        }

        public OpenTaxReturnEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public OpenTaxReturnEventArgs(string fileName, TaxReturnMode mode)
        {
            FileName = fileName;
            Mode = mode;
        }

        public string FileName { get; set; }

        public TaxReturnMode Mode { get; set; }

        public bool IsTaxMLReturn { get; set; }

        public string TaxMLData { get; set; }

        public RecoveredTaxReturnProjectContext RecoverContext { get; set; }
    }

    /// <summary>
    /// The DeleteTaxReturn command: the return to drop from the list, and whether its file goes
    /// too.
    /// </summary>
    public class DeleteTaxReturnEventArgs : EventArgs
    {
        public DeleteTaxReturnEventArgs(string fileName, string templateId, bool fileDelete)
        {
            FileName = fileName;
            TemplateId = templateId;
            FileDelete = fileDelete;
        }

        public string FileName { get; private set; }

        public string TemplateId { get; private set; }

        public bool FileDelete { get; private set; }
    }

    /// <summary>
    /// The SaveTaxReturn command: save the active return, or the given one, as TaxML or under a
    /// target name (SaveAs asks for one).
    /// </summary>
    public class SaveTaxReturnEventArgs : EventArgs
    {
        public TaxReturnProject TaxReturn { get; set; }

        public string TargetFileName { get; set; }

        public bool SaveAs { get; set; }

        public bool IsTaxMLReturn { get; set; }
    }

    /// <summary>
    /// The CloseTaxReturn command: close, asking to save unless told not to.
    /// </summary>
    public class TaxReturnClosingEventArgs : EventArgs
    {
        public bool CloseWithoutPromptingForSave { get; set; }
    }

    /// <summary>
    /// A return was created or opened: the new one, the one it replaced, its mode and template,
    /// and the prior-year file to transfer from, if any.
    /// </summary>
    public class TaxReturnCreatedEventArgs : EventArgs
    {
        public TaxReturnCreatedEventArgs(TaxReturnProject taxReturn, DisplayTaxReturnMode displayMode, TaxReturnProject oldTaxReturn, TaxReturnMode mode, string groupTemplateId, string transferFilename)
        {
            TaxReturn = taxReturn;
            DisplayMode = displayMode;
            OldTaxReturn = oldTaxReturn;
            Mode = mode;
            GroupTemplateId = groupTemplateId;
            TransferFilename = transferFilename;
        }

        public TaxReturnProject TaxReturn { get; private set; }

        public DisplayTaxReturnMode DisplayMode { get; private set; }

        public TaxReturnProject OldTaxReturn { get; private set; }

        public TaxReturnMode Mode { get; private set; }

        public string GroupTemplateId { get; private set; }

        public string TransferFilename { get; private set; }
    }

    /// <summary>
    /// A return was saved.
    /// </summary>
    public class TaxReturnSavedEventArgs : EventArgs
    {
        public TaxReturnSavedEventArgs(TaxReturnProject taxReturn)
        {
            TaxReturn = taxReturn;
        }

        public TaxReturnProject TaxReturn { get; private set; }
    }

    /// <summary>
    /// The TaxReturnClosed command: the return being closed (set by the handler), whether it was
    /// a TaxML return, and whether the application is exiting.
    /// </summary>
    public class TaxReturnClosedEventArgs : EventArgs
    {
        public TaxReturnClosedEventArgs()
        {
        }

        public TaxReturnClosedEventArgs(bool applicationExiting)
        {
            ApplicationExiting = applicationExiting;
        }

        public TaxReturnProject TaxReturn { get; set; }

        public bool IsTaxMLReturn { get; set; }

        public bool ApplicationExiting { get; private set; }
    }
}
