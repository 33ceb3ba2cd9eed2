using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;

namespace Intuit.Dalvevik.Quaroria.App
{
    /// <summary>
    /// The alert prompt command's handler: shows the alert through the alert service and puts
    /// the user's answer into the arguments' Result.
    /// </summary>
    internal static class AlertPrompt
    {
        /// <summary>
        /// Answers the AlertEventArgs with its Result set; null for other arguments.
        /// </summary>
        internal static object Show(object sender, EventArgs args)
        {
            AlertEventArgs alert = args as AlertEventArgs;
            if (alert == null)
            {
                return null;
            }
            IAlertService alertService = Ioc.TryResolve<IAlertService>() ?? AlertService.Instance;
            alert.Result = alertService.Alert(alert.Caption, alert.Prompt, alert.Buttons, alert.Icon, alert.LegacyError);
            return alert;
        }
    }
}
