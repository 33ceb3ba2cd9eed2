namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    using System.Xml.Serialization;

    // The entry point and EasyStep files carry either the old kEP* names or the new ones;
    // Clean and OutlineReaderHelper.Translate turn the old names into the new.

    /// <summary>
    /// Where the state of an entry point is kept.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:entrypoints")]
    public enum PersistenceType
    {
        kEPPS_NoPersistence,
        kEPPS_File,
        kEPPS_Memory,
        kEPPS_FileMemory,
        NoPersistence,
        File,
        Memory,
        FileMemory,
    }

    /// <summary>
    /// Which diagnostics a diagnostic entry point runs.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:entrypoints")]
    public enum DiagnosticChoices
    {
        kEPDI_All,
        kEPDI_AllWithSkip,
        kEPDI_FinalErrors,
        Errors,
        All,
        AllWithSkip,
        FinalErrors,
    }

    /// <summary>
    /// The result of an import step.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:entrypoints")]
    public enum ImportResultType
    {
        kEPIR_None,
        kEPIR_True,
        kEPIR_False,
        kEPIR_Back,
        kEPIR_Cancel,
        kEPIR_LookupFailed,
        kEPIR_NotParticipating,
        None,
        True,
        False,
        Back,
        Cancel,
        LookupFailed,
        NotParticipating,
    }

    /// <summary>
    /// The result of an upgrade step.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:entrypoints")]
    public enum UpgradeResultType
    {
        kEPIR_None,
        kEPIR_True,
        kEPIR_False,
        kEPIR_Back,
        None,
        True,
        False,
        Back,
    }

    /// <summary>
    /// The kind of interview an entry point starts.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:entrypoints")]
    public enum InterviewTypes
    {
        kEPIT_Normal,
        kEPIT_Interview,
        kEPIT_1040EZ,
        kEPIT_EFInterview,
        kEPIT_EFPostAckInterview,
        kEPIT_EFWrapUpInterview,
        kEPIT_FinalReview,
        kEPIT_Interview4,
        kEPIT_Other,
        kEPIT_Planner,
        kEPIT_PROInterview,
        kEPIT_Audit,
        None,
        Normal,
        [XmlEnum("1040EZ")]
        Item1040EZ,
        EFInterview,
        EFPostAckInterview,
        EFWrapUpInterview,
        FinalReview,
        Interview4,
        Other,
        Planner,
        PROInterview,
        Audit,
    }

    /// <summary>
    /// How long an interview topic stays in the outline.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:entrypoints")]
    public enum InterviewScope
    {
        kEPTS_Always,
        kEPTS_Transitory,
        Always,
        Transitory,
    }

    /// <summary>
    /// The size of a dialog entry point's window.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:entrypoints")]
    public enum DialogSizes
    {
        kEPDS_None,
        kEPDS_ExtrySmall,
        kEPDS_Small,
        kEPDS_Medium,
        kEPDS_Large,
        None,
        ExtraSmall,
        Small,
        Medium,
        Large,
    }

    /// <summary>
    /// The kind of formset EasyStep last ran in.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:easystep:status")]
    public enum FormsetTypes
    {
        None,
        Federal,
        State,
    }

    /// <summary>
    /// How a state return is to be printed or filed.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:easystep:status")]
    public enum StatePrintChoices
    {
        Unknown,
    }

    /// <summary>
    /// How the federal return is to be printed or filed.
    /// </summary>
    [XmlType(Namespace = "intuit:tax:easystep:status")]
    public enum FederalPrintChoices
    {
        Unknown,
    }
}
