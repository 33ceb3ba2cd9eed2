/*
 * Hands out one shared FlowController, created on first access through Instance, which builds flow
 * controllers from JavaScript source. GetFlowController returns a new
 * ClearScriptJSUXPlayerFlowController for the given script, whatever controller type is requested.
 */
using Microsoft.ClearScript;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;

namespace Intuit.Dalvevik.Quaroria.WinFlowController
{
    public class FlowController
    {
        private static FlowController _flowController = null;

        public static FlowController Instance
        {
            get
            {
                // Built on the first read of Instance; every later read returns that same object.
                if (_flowController == null)
                {
                    _flowController = new FlowController();
                }
                return _flowController;
            }

        }

        public IFuegoPlayerFlowController GetFlowController(FlowControllersTypes controllerTypes, string javaScript)
        {
            switch (controllerTypes)
            {
                case FlowControllersTypes.GeneralNavigator:
                case FlowControllersTypes.Auditor:
                    break;
                case FlowControllersTypes.ClearScript:
                default:
                    break;
            }

            // A new controller is created on each call, so no two calls share one.
            return new Implementation.ClearScriptJSUXPlayerFlowController(javaScript);
        }

    }
}
