using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Persistence;
using Intuit.Dalvevik.Quaroria.Service.Authentication;
using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// Chooses which group templates are offered for a new return.
    ///</summary>
    public interface IGroupTemplateFilter
    {
        ///<summary>Tells whether a template is offered.</summary>
        bool Accept(GroupTemplate template);
    }

    ///<summary>
    /// Offers the templates of an agency scope.
    ///</summary>
    public class AgencyScopeGroupTemplateFilter : IGroupTemplateFilter
    {
        private readonly GroupTemplate.AgencyScopeType myScope;

        public AgencyScopeGroupTemplateFilter(GroupTemplate.AgencyScopeType scope)
        {
            myScope = scope;
        }

        public bool Accept(GroupTemplate template)
        {
            return (template.AgencyScope & myScope) == myScope;
        }
    }

    ///<summary>
    /// Offers only the listed templates (ids separated by ";"); an empty list offers all.
    ///</summary>
    public class SpecificGroupTemplateFilter : IGroupTemplateFilter
    {
        private readonly string[] myIds;

        public SpecificGroupTemplateFilter(string ids)
        {
            myIds = (ids ?? string.Empty).Split(new[] { TaxDataModelConst.GroupTemplatesSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }

        public bool Accept(GroupTemplate template)
        {
            return myIds.Length == 0 || myIds.Contains(template.Id);
        }
    }

    ///<summary>
    /// Sorts returns by the list order of the tax return service (most recently used first).
    ///</summary>
    public class MostRecentlyUsedExistingReturnComparer : IComparer<ReturnInfo>
    {
        private readonly List<ReturnInfo> myOrder = TaxReturnService.Instance.ExistingReturns.ToList();

        public int Compare(ReturnInfo x, ReturnInfo y)
        {
            return myOrder.IndexOf(x).CompareTo(myOrder.IndexOf(y));
        }
    }

    ///<summary>
    /// What a prior-year transfer brought over, as the transfer report shows it.
    ///</summary>
    public class TransferReportData
    {
        private readonly IDictionary<string, string> myValues;

        public TransferReportData(IDictionary<string, string> values)
        {
            myValues = values ?? new Dictionary<string, string>();
        }

        public string TaxPayerFirstName { get { return Get("TPFNAME"); } }
        public string TaxPayerLastName { get { return Get("TPLNAME"); } }
        public string SpouseFirstName { get { return Get("SPFNAME"); } }
        public string SpouseLastName { get { return Get("SPLNAME"); } }
        public string Address { get { return Get("ADDRESS"); } }
        public string CityStateZip { get { return string.Join(" ", new[] { Get("CITY"), Get("STATE"), Get("ZIP") }.Where(s => s.Length > 0)); } }
        public string FilingStatus { get { return Get("FILSTAT"); } }
        public string Dependents { get { return Get("DEPNAMES"); } }
        public string FormsEnteredOrImported { get { return Get("FORMS"); } }
        public string DeductionsTaken { get { return Get("DEDUCT"); } }
        public string Credits { get { return Get("CREDITS"); } }
        public string FederalRefund { get { return Get("REFUND"); } }
        public string FederalBalanceDue { get { return Get("BALDUE"); } }

        ///<summary>Tells whether nothing was transferred.</summary>
        public bool IsEmpty()
        {
            return myValues.Count == 0;
        }

        public bool HasSpouseName()
        {
            return SpouseFirstName.Length > 0 || SpouseLastName.Length > 0;
        }

        public string TaxPayerFullName()
        {
            return (TaxPayerFirstName + " " + TaxPayerLastName).Trim();
        }

        public string SpouseFullName()
        {
            return (SpouseFirstName + " " + SpouseLastName).Trim();
        }

        private string Get(string field)
        {
            string value;
            return myValues.TryGetValue("INFOWKS:" + field + ":0", out value) ? value : string.Empty;
        }
    }

    ///<summary>
    /// The tax return operations the application's screens call: templates for a new return,
    /// the returns list, and the prior-year transfer.
    ///</summary>
    public class TaxReturnPresenter
    {
        private readonly List<IGroupTemplateFilter> myFilters = new List<IGroupTemplateFilter>();

        ///<summary>Gets what the last transfer brought over.</summary>
        public static TransferReportData TransferReport { get; private set; } = new TransferReportData(null);

        ///<summary>Gets or sets the order of the existing returns (null keeps the list order).</summary>
        public IComparer<ReturnInfo> ExistingReturnSortComparer { get; set; }

        ///<summary>Adds a filter on the templates offered.</summary>
        public void AddGroupTemplateFilter(IGroupTemplateFilter filter)
        {
            myFilters.Add(filter);
        }

        ///<summary>Gets the templates of the active runtime that pass every filter.</summary>
        public IList<GroupTemplate> GroupTemplates
        {
            get
            {
                ITaxDataModelService service = TaxDataModelService.Instance;
                return service.EnumerateGroupTemplates(new EnumerateGroupTemplatesContext(service.ActiveRuntime))
                    .Where(t => myFilters.All(f => f.Accept(t))).ToList();
            }
        }

        ///<summary>Gets the returns the user has.</summary>
        public IList<ReturnInfo> GetExistingReturns()
        {
            List<ReturnInfo> returns = TaxReturnService.Instance.ExistingReturns.ToList();
            if (ExistingReturnSortComparer != null)
            {
                returns.Sort(ExistingReturnSortComparer);
            }

            return returns;
        }

        ///<summary>Gets the prior-year returns found.</summary>
        public IList<ReturnInfo> TransferableReturns
        {
            get { return TaxReturnService.Instance.TransferableReturns; }
        }

        ///<summary>Reads the group template id of a prior-year file; empty when the file cannot be read.</summary>
        public static string GetFormsetIDFromFile(string fileName, AuthenticationCredentialsData credentials)
        {
            try
            {
                return TaxContainerPersistenceService.Instance.ReadTemplateId(fileName);
            }
            catch (PersistenceException)
            {
                return string.Empty;
            }
        }

        ///<summary>Copies the values of a prior-year file into the active return; false when no return is active. A file that cannot be read, or a wrong password, raises ServiceOperationException.</summary>
        public static bool TransferReturn(string fileName, AuthenticationCredentialsData credentials)
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            TaxReturnProject active = service.ActiveTaxReturnProject;
            if (active == null)
            {
                return false;
            }

            IDictionary<string, string> values;
            try
            {
                values = TaxContainerPersistenceService.Instance.ReadFieldValues(fileName, credentials);
            }
            catch (PersistenceException e)
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.Helper_Xamlet_Common_CommonException_Code, e.Message, e);
            }
            catch (AuthenticationServiceOperationException e)
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.Helper_Xamlet_Common_CommonException_Code, e.Message, e);
            }

            service.SetFieldValues(new TaxReturnProjectContext(active), values);
            TransferReport = new TransferReportData(values);
            return true;
        }

        ///<summary>Runs the calculations of the active return.</summary>
        public static void CompleteCalculations()
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            if (service.ActiveTaxReturnProject != null)
            {
                service.SetFieldValues(new TaxReturnProjectContext(service.ActiveTaxReturnProject), new Dictionary<string, string>());
            }
        }
    }

    ///<summary>
    /// The group copy the user is in.
    ///</summary>
    public class GroupCopyViewModel
    {
        private readonly TaxReturnProject myTaxReturn;

        public GroupCopyViewModel(TaxReturnProject taxReturn)
        {
            myTaxReturn = taxReturn;
        }

        ///<summary>Gets the agency scope of the active form's group template.</summary>
        public GroupTemplate.AgencyScopeType CopyAgencyScope
        {
            get
            {
                TaxReturnContext context = TaxDataModelService.Instance.ActiveTaxReturnContext;
                return myTaxReturn != null && context != null && context.ActiveGroupTemplate != null ? context.ActiveGroupTemplate.AgencyScope : GroupTemplate.AgencyScopeType.None;
            }
        }
    }
}
