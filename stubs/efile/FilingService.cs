// Stands in for the e-filing service: nothing is transmitted; how a return was filed is read from
// its FEFHDSUM:FILINGS field (the AgencyFilingTypes flags) and the filings reported are kept.
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.Filing
{
    ///<summary>
    /// The filing service.
    ///</summary>
    public class FilingService : IFilingService
    {
        private static readonly FilingService myInstance = new FilingService();
        private readonly List<AgencyFilingStatus.AgencyFilingTypes> myReported = new List<AgencyFilingStatus.AgencyFilingTypes>();

        ///<summary>Gets the service.</summary>
        public static FilingService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Notes a filing; true when it was the first one reported.</summary>
        public bool HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes filing)
        {
            myReported.Add(filing);
            return myReported.Count == 1;
        }

        public AgencyFilingStatus GetAgencyFilings(AgencyFilingsContext context)
        {
            int flags;
            int.TryParse(TaxDataModelService.Instance.GetFormFieldValue("FEFHDSUM", "FILINGS", 0), out flags);
            AgencyFilingStatus.AgencyFilingTypes filings = flags == 0 ? AgencyFilingStatus.AgencyFilingTypes.NONE : (AgencyFilingStatus.AgencyFilingTypes)flags;
            return new AgencyFilingStatus
            {
                Filings = filings,
                CanElectronically = (filings & AgencyFilingStatus.AgencyFilingTypes.ELECTRONIC) == 0,
            };
        }

        public bool HasWorksheetToPrint()
        {
            return myReported.Contains(AgencyFilingStatus.AgencyFilingTypes.ELECTRONIC);
        }
    }
}
