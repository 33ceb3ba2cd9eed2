using System;

namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    /// <summary>
    /// Represent current help context
    /// </summary>
    public class HelpContext
    {
        /// <summary>
        /// Unique Id of the help screen
        /// </summary>
        public string HelpScreenId
        {
            get
            {
                return myHelpScreenId;
            }
            set
            {
                myHelpScreenId = value;
            }
        }

        /// <summary>
        /// Type of the screen
        /// </summary>
        public string ScreenType
        {
            get
            {
                return myScreenType;
            }
            set
            {
                myScreenType = value;
            }
        }

        /// <summary>
        /// Help search string for the screen
        /// </summary>
        public string HelpSearchString
        {
            get
            {
                return myHelpSearchString;
            }
            set
            {
                myHelpSearchString = value;
            }
        }

        /// <summary>
        /// Starting from the empty string means an unset context yields empty values rather than
        /// null.
        /// </summary>
        private string myHelpScreenId = string.Empty;
        private string myScreenType = string.Empty;
        private string myHelpSearchString = string.Empty;
    }
}
