/*
 * Plain result data for a navigation action: its type, outcome and screen id.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace JSONSerializer.Model
{
    public class NavigationActionResultData : INavigationActionResultData
    {
        public string Type { get; set; }

        public string Outcome { get; set; }

        public string ScreenID { get; set; }
    }
}
