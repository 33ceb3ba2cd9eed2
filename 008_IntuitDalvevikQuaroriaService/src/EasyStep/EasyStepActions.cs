using System;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.EasyStep
{
    ///<summary>
    /// The conditions the EasyStep interview asks about the active return; answers use the
    /// entry-point result values kEPRC_True and kEPRC_False.
    ///</summary>
    public static class EasyStepActions
    {
        private const string True = "kEPRC_True";
        private const string False = "kEPRC_False";
        private static readonly string[] BusinessReturnTypes = { "1065", "1120", "1120S", "1041" };

        ///<summary>Gets a value indicating whether the active return is a business return.</summary>
        public static bool IsSmallBusiness
        {
            get
            {
                string id = TaxDataModelService.Instance.FederalFormsetId;
                return id != null && Array.Exists(BusinessReturnTypes, t => id.EndsWith(t, StringComparison.Ordinal));
            }
        }

        ///<summary>Tells whether the active return is a W-2/1099 return (the arguments are the entry point's and unused).</summary>
        public static string Is1099W2(string context, string parameter, string result)
        {
            string id = TaxDataModelService.Instance.FederalFormsetId;
            return id != null && id.Contains("W21099") ? True : False;
        }

        ///<summary>Tells whether the active return is a 1040.</summary>
        public static string Is1040()
        {
            string id = TaxDataModelService.Instance.FederalFormsetId;
            return id != null && id.Contains("1040") ? True : False;
        }
    }
}
