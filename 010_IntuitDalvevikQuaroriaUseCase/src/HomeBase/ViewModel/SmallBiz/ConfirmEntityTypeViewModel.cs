/*
 * Backs the screen that asks the user to confirm the entity type read from the selected QB company
 * file. The constructor takes the company chosen earlier from the import service's
 * LeadByQBContext, and QBCompanyName and QBEntityType turn it into display text by mapping its
 * TaxForm through GetTaxFormType and GetEntityTypeName. Continue marks business info for import.
 * It then either publishes a new-return command for the matching form set or, when the user
 * declines or no file is set, navigates to entity-type selection. Back clears the import flag
 * before the base Back runs.
 */
using System.Diagnostics;
using Intuit.Dalvevik.Map.Factory;
using Factory = Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Quaroria.Service.Import;
using Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Quaroria.UseCase.Commands;
    public class ConfirmEntityTypeViewModel : LeadByQBBaseViewModel
    {
        /// <summary>
        /// Each phrase carries its own article ("a" or "an"), and GetEntityTypeName returns these
        /// values unchanged.
        /// </summary>
        internal static string myFiduciaryTrustEntityType = "a Fiduciary/Trust";
        internal static string myPartnershipEntityType = "a Partnership";
        internal static string myCorporationEntityType = "a Corporation";
        internal static string mySCorpEntityType = "an S Corporation";

        /// <summary>
        /// This is taken once in the constructor, so a later reassignment of SelectedCompanyInfo in
        /// the context is not seen by this instance.
        /// </summary>
        private CompanyInfo mySelectedQBFile;
        /// <summary>
        /// Starts true, so Continue creates the return unless the view clears this flag.
        /// </summary>
        private bool myEntityTypeConfirmed = true;

        public ConfirmEntityTypeViewModel()
        {
            IImportService myImportSvc = Factory.Ioc.TryResolve<IImportService>();
            mySelectedQBFile = myImportSvc.LeadByQBContext.SelectedCompanyInfo;
        }

        public string QBCompanyName
        {
            get
            {
                if (IsInDesignMode)
                {
                    return "Stark Industries";
                }
                else if (mySelectedQBFile != null)
                {
                    return mySelectedQBFile.CompanyName;
                }
                else
                {
                    return "Your Business";
                }
            }
        }

        public string QBEntityType
        {
            get
            {
                if (IsInDesignMode)
                {
                    return "S Corp";
                }
                else if (mySelectedQBFile != null)
                {
                    // Surrounding whitespace is trimmed from TaxForm before GetTaxFormType maps
                    // it.
                    return GetEntityTypeName(GetTaxFormType(mySelectedQBFile.TaxForm.Trim()));
                }
                else
                {
                    return "Unknown Entity Type";
                }
            }
        }

        /// <summary>
        /// Form1041 and FormOther both read as fiduciary/trust. Any other unlisted value is logged
        /// as an error and yields an empty string, so QBEntityType then shows a blank rather than
        /// its "Unknown Entity Type" fallback.
        /// </summary>
        internal string GetEntityTypeName(TaxFormType taxFormType)
        {
            var entityTypeName = string.Empty;
            switch (taxFormType)
            {
                case TaxFormType.Form1041:
                case TaxFormType.FormOther:
                    entityTypeName = myFiduciaryTrustEntityType;
                    break;
                case TaxFormType.Form1065:
                    entityTypeName = myPartnershipEntityType;
                    break;
                case TaxFormType.Form1120:
                    entityTypeName = myCorporationEntityType;
                    break;
                case TaxFormType.Form1120S:
                    entityTypeName = mySCorpEntityType;
                    break;
                default:
                    Logger.Instance().Error(string.Format("GetEntityTypeName - Unsupported tax form encountered : {0}", taxFormType.ToString()));
                    break;
            }

            return entityTypeName;
        }

        public bool EntityTypeConfirmed
        {
            get
            {
                return myEntityTypeConfirmed;
            }
            set
            {
                myEntityTypeConfirmed = value;
                OnPropertyChanged("EntityTypeConfirmed");
            }
        }

        protected override void ExecuteBackCommand()
        {
            var importSvc = Factory.Ioc.TryResolve<IImportService>();
            if (importSvc != null)
            {
                // The flag is cleared before the base class handles Back, and a missing service is
                // tolerated here.
                importSvc.LeadByQBContext.ImportBizInfoFromQB = false;
            }

            base.ExecuteBackCommand();
        }

        protected override void ExecuteContinueCommand()
        {
            Logger.Instance().Trace("Continue from 'Confirm Entity Type' Screen");

            var importSvc = Factory.Ioc.TryResolve<IImportService>();
            // The flag is set on every Continue, including the branch that sends the user to pick
            // an entity type by hand.
            importSvc.LeadByQBContext.ImportBizInfoFromQB = true;

            if (EntityTypeConfirmed && mySelectedQBFile != null)
            {
                // Confirmed Entity type. Create Return of selected entity type and navigate user to TRM view.
                string formSetTempId = GetFormSetTemplateId(GetTaxFormType(mySelectedQBFile.TaxForm.Trim()));

                NewTaxReturnEventArgs args = new NewTaxReturnEventArgs(formSetTempId, TaxReturnMode.Ctor);
                UseCaseMeditor.CommandMediator.Publish(CommandConstants.CommandNewTaxReturn, this, args);
            }
            else
            {
                // Not confirmed entity type, or no company file selected. Navigate user to screen where they can select their entity type.
                ActivateTRMViewEventArgs navigationArg = new ActivateTRMViewEventArgs(TRMView.GroupSelect);
                ActivateTRMView(this, navigationArg);
            }
        }
    }
}
