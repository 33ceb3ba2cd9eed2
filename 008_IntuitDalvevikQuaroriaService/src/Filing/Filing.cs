using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.Filing
{
    ///<summary>
    /// How the returns of a project were filed.
    ///</summary>
    public class AgencyFilingStatus
    {
        ///<summary>
        /// The ways of filing; NONE means not filed yet.
        ///</summary>
        [System.Flags]
        public enum AgencyFilingTypes
        {
            NONE = 1,
            PAPER = 2,
            ELECTRONIC = 4,
        }

        ///<summary>Gets or sets the ways the returns were filed.</summary>
        public AgencyFilingTypes Filings { get; set; }

        ///<summary>Gets or sets a value indicating whether the return can be filed electronically.</summary>
        public bool CanElectronically { get; set; }
    }

    ///<summary>
    /// Names the return whose filings are asked for.
    ///</summary>
    public class AgencyFilingsContext : TaxReturnProjectContext
    {
        public AgencyFilingsContext(TaxReturnProject taxReturn)
            : base(taxReturn)
        {
        }
    }

    ///<summary>
    /// The filing menu commands.
    ///</summary>
    public static class FilingCommands
    {
        public const string FilingElectronically = "Intuit.Dalvevik.Quaroria.Service.Filing.FilingElectronically";
        public const string CheckElectronicStatus = "Intuit.Dalvevik.Quaroria.Service.Filing.CheckElectronicStatus";
        public const string PrintElectronicPostmark = "Intuit.Dalvevik.Quaroria.Service.Filing.PrintElectronicPostmark";
        public const string ElectronicStatusHistory = "Intuit.Dalvevik.Quaroria.Service.Filing.ElectronicStatusHistory";
        public const string ElectronicCustomerServiceMessage = "Intuit.Dalvevik.Quaroria.Service.Filing.ElectronicCustomerServiceMessage";
        public const string PrintElectronicPaperwork = "Intuit.Dalvevik.Quaroria.Service.Filing.PrintElectronicPaperwork";
        public const string AlternateElectronicFilingStatus = "Intuit.Dalvevik.Quaroria.Service.Filing.AlternateElectronicFilingStatus";
    }

    ///<summary>
    /// E-filing.
    ///</summary>
    public interface IFilingService
    {
        ///<summary>Tells how the return was filed.</summary>
        AgencyFilingStatus GetAgencyFilings(AgencyFilingsContext context);

        ///<summary>Tells whether filing left a worksheet to print.</summary>
        bool HasWorksheetToPrint();
    }

    ///<summary>
    /// Adds the refund bonus offer to a return.
    ///</summary>
    public interface IAmazonRefundBonusService
    {
    }
}
