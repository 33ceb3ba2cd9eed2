/*
 * Constant strings for the home-base use cases. They include configuration or resource keys under
 * a shared namespace prefix, XPath selectors that pick one FormSetID entry by its Key attribute,
 * an online URL key, and internal tags for dialogs and user controls. The type holds no logic, so
 * changing a value changes every lookup that uses it.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase
{
    /// <summary>
    /// HomeBaseConst is a class that contains constant string values only.
    /// </summary>
    public class HomeBaseConst
    {
        // constants for Registration
        public const string ShowRegistrationKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Registration.ShowRegistration";
        /// <summary>
        /// These key strings must exactly match the entries they look up. A changed prefix silently
        /// finds nothing.
        /// </summary>
        public const string RegistrationViewXamlKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Registration.ViewXaml";

        // constants for tax re/wheel
        public const string TaxReturnManagerXamlKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.TaxReturnManagerXamlKey";

        // constant for group selection
        public const string GroupSelectionXamlKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.GroupSelectionXamlKey";

        // UI Options controlling Groupselection Platforms
        public const string DisplayFormsetSelectionKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.DisplayFormsetSelection";
        /// <summary>
        /// The formset-selection UI option keys share the same namespace-qualified naming as the
        /// other keys.
        /// </summary>
        public const string FormsetIDEntryKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.FormsetIDEntry";

        public const string DefaultSelectedFormset = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.DefaultSelectedFormset";
	
        /// <summary>
        /// Each selector returns the FormSetID element under the FormSetIDList root whose Key
        /// attribute equals the quoted value. The comparison is case-sensitive, and a missing entry
        /// selects nothing.
        /// </summary>
        public const string XPathPartnership = "/FormSetIDList/FormSetID[@Key='1065']";

        public const string XPathShareholder = "/FormSetIDList/FormSetID[@Key='1120S']";

        public const string XPathCorporation = "/FormSetIDList/FormSetID[@Key='1120']";

        public const string XPathPersonal = "/FormSetIDList/FormSetID[@Key='1040']";

        public const string XPathFiduciary = "/FormSetIDList/FormSetID[@Key='1041']";

        /// <summary>
        /// Unlike the others, this key is not numeric.
        /// </summary>
        public const string XPathW21099 = "/FormSetIDList/FormSetID[@Key='W21099']";

        /// <summary>
        /// This key uses a separate "OnLine." prefix rather than the namespace prefix.
        /// </summary>
        public const string W2_1099ReporterURLKey = "OnLine.W2_1099ReporterURL";
  
        /// <summary>
        /// The internal tags are visible only inside this assembly and name dialogs and user
        /// controls.
        /// </summary>
        internal const string AmendLiveCommunityTag = "AmendFiledReturn";
        internal const string ExtendLiveCommunityTag = "ExtendReturn";
        internal const string ScheduleCLiveCommunityTag = "ScheduleCFiledReturn";
        internal const string WelcomeDialogTag = "DialogWelcome";
        internal const string BizWelcomeDialogTag = "BusinessDialogWelcome";
        internal const string GuideMetag = "GuideMe";
        internal const string GroupSelectionUserControlTag = "GroupSelection";
        internal const string GroupSelectionSmallBizUserControlTag = "BusinessGroupSelection";
        internal const string W2_1099SmallBizUserControlTag = "BusinessW2_1099";
        /// <summary>
        /// The registration dialog tag is kept with the other internal dialog tags.
        /// </summary>
        internal const string RegisterDialogTag = "KeepUpToDateWithTaxLaw";

        // constants for QuickenCrossSell User control
        public const string ShowQuickenCrossSellKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.TaxReturnManager.ShowQuickenCrossSell";

        //constants for GroupSelection window
        public const string ShowGroupSelectionKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.TaxReturnManager.ShowGroupSelection";

        // constants in Themes.xml for landing screen splash
        public const string HomeLandingImageKey = "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.TaxReturnManager.HomeLandingImage";
    }
}
