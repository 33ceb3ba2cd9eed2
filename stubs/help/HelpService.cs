// Stands in for the help server: help requests are kept in order (the topics a user asked for)
// instead of being fetched and shown.
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Help
{
    ///<summary>
    /// The help service.
    ///</summary>
    public class HelpService : IHelpService
    {
        private static readonly HelpService myInstance = new HelpService();
        private readonly List<string> myRequests = new List<string>();

        ///<summary>Gets the service.</summary>
        public static HelpService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets the requests made, as "type:key".</summary>
        public IList<string> Requests
        {
            get { return myRequests; }
        }

        ///<summary>Notes the request.</summary>
        public void DisplayHelp(HelpType type, string key, bool popup)
        {
            myRequests.Add(type + ":" + key);
        }
    }
}
