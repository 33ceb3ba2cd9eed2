// Stands in for the help server: each help request (the topic a user asked for) is written to the
// log instead of being fetched and shown.
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Quaroria.Service.Help
{
    ///<summary>
    /// The help service.
    ///</summary>
    public class HelpService : IHelpService
    {
        private static readonly HelpService myInstance = new HelpService();

        ///<summary>Gets the service.</summary>
        public static HelpService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Logs the request as "type:key".</summary>
        public void DisplayHelp(HelpType type, string key, bool popup)
        {
            Logger.Instance().Info("Help requested: " + type + ":" + key);
        }
    }
}
