using System.Linq;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates
{
    /// <summary>
    /// Constanst for broadcast calls
    /// </summary>
    public static class BroadcasterConstants
    {
        /// <summary>
        /// For notifying the response html template the list of update/delete
        /// </summary>
        public static string Applicability = "Intuit.Dalvevik.Quaroria.Fuego.Player.Applicability";

        /// <summary>
        /// For notifying a choice point template a certain model has changed. Triggers a repaint of the view
        /// </summary>
        public static string UiUpdate = "Intuit.Dalvevik.Quaroria.Fuego.Player.UiUpdate";

        /// <summary>
        /// For notifying a certain choice point view to fetch the newly rendered choice text
        /// </summary>
        public static string RerenderChoiceText = "Intuit.Dalvevik.Quaroria.Fuego.Player.RerenderChoiceText";

        /// <summary>
        /// For notifying question or section template if its a q and a
        /// </summary>
        public static string IsNavQAndA = "Intuit.Dalvevik.Quaroria.Fuego.Player.IsNavQAndA";

        /// <summary>
        /// Broadcast to screen validators to validate
        /// </summary>
        public static string ScreenValidation = "Intuit.Dalvevik.Quaroria.Fuego.Player.ScreenValidation";

        /// <summary>
        /// Unsubscribes from the chore screen coordinator and disposes whatever is left.
        /// </summary>
        public static string DisposeAndUnsubscribe = "Intuit.Dalvevik.Quaroria.Fuego.Player.DisposeAndUnsubscribe";
    }
}
