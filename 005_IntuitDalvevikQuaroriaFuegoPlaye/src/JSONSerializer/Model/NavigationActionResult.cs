/*
 * Navigation result model holding a status, a message, a view definition and result data.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace JSONSerializer.Model
{
    public class NavigationActionResult : INavigationActionResult
    {
        public NavigationActionResultData _Data;

        public INavigationActionResultData Data
        {
            get { return _Data; }
            // The setter casts to the concrete type, so any other INavigationActionResultData
            // implementation throws InvalidCastException. Null is accepted.
            set { _Data = (NavigationActionResultData)value; }
        }

        public string Status { get; set; }

        public string Message { get; set; }

        public IViewDefinition ViewDefinition { get; set; }
    }
}
