/*
 * Supplies template identifiers for six return kinds. Each is read from the WntaConfiguration
 * store by an XPath query that picks the FormSetIDList entry whose Key attribute matches the
 * property's suffix (1040, 1065, 1120S, 1120, 1041, W21099). Each getter loads its value on first
 * read and keeps it in a matching static field, so later reads skip the configuration lookup. In
 * this code TemplateId1040 seeds new returns from the amend and extend lists, and TemplateIdW21099
 * seeds the desktop path in W21099ViewModel.
 */
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Map;
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase
{
    public static class TemplateIdConfig
    {
        #region Fields

        /// <summary>
        /// Per-key cache fields: null means not yet loaded, and a non-null result is kept, since
        /// nothing in this class resets them.
        /// </summary>
        private static string myTemplateId1040;
        private static string myTemplateId1065;
        private static string myTemplateId1120S;
        private static string myTemplateId1120;
        private static string myTemplateId1041;
        private static string myTemplateIdW21099;

        #endregion

        #region Properties

        public static string TemplateId1040
        {
            get
            {
                // A null result from the lookup leaves the field null, so the configuration query
                // runs again on the next read.
                if (myTemplateId1040 == null)
                {
                    // Section name plus XPath: this selects the FormSetID node whose Key is '1040'
                    // under the FormSetIDList root; the other getters differ only in that key.
                    myTemplateId1040 = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.FormsetIDEntry", "/FormSetIDList/FormSetID[@Key='1040']", "");
                }
                return myTemplateId1040;
            }
        }

        public static string TemplateId1065
        {
            get
            {
                if (myTemplateId1065 == null)
                {
                    myTemplateId1065 = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.FormsetIDEntry", "/FormSetIDList/FormSetID[@Key='1065']", "");
                }
                return myTemplateId1065;
            }
        }

        public static string TemplateId1120S
        {
            get
            {
                if (myTemplateId1120S == null)
                {
                    myTemplateId1120S = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.FormsetIDEntry", "/FormSetIDList/FormSetID[@Key='1120S']", "");
                }
                return myTemplateId1120S;
            }
        }

        public static string TemplateId1120
        {
            get
            {
                if (myTemplateId1120 == null)
                {
                    myTemplateId1120 = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.FormsetIDEntry", "/FormSetIDList/FormSetID[@Key='1120']", "");
                }
                return myTemplateId1120;
            }
        }

        public static string TemplateId1041
        {
            get
            {
                if (myTemplateId1041 == null)
                {
                    myTemplateId1041 = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.FormsetIDEntry", "/FormSetIDList/FormSetID[@Key='1041']", "");

                }
                return myTemplateId1041;
            }
        }

        public static string TemplateIdW21099
        {
            get
            {
                if (myTemplateIdW21099 == null)
                {
                    myTemplateIdW21099 = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.FormsetIDEntry", "/FormSetIDList/FormSetID[@Key='W21099']", "");
                }
                return myTemplateIdW21099;
            }
        }

        #endregion
    }
}
