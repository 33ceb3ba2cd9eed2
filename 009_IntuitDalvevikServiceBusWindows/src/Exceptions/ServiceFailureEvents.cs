namespace Intuit.Dalvevik.ServiceBusWindows.Exceptions
{
    /// <summary>
    /// Provides the events which are raised when there is a failure
    /// </summary>
    public class ServiceFailureEvents
    {
        /// <summary>
        /// Occurs when execution of the script fails.
        /// </summary>
        public static event ScriptExecuteFailedEventHandler ScriptExecuteFailed;

        /// <summary>
        /// Occurs when loading of script fails.
        /// </summary>
        public static event ScriptLoadFailedEventHandler ScriptLoadFailed;

        /// <summary>
        /// Occurs when script engine fails.
        /// </summary>
        public static event ScriptEngineFailedEventHandler ScriptEngineFailed;

        /// <summary>
        /// Occurs when unknown failure occurs
        /// </summary>
        public static event UnknownFailureEventHandler UnknownFailure;

        /// <summary>
        /// Called when script engine fails.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        internal static void OnScriptEngineFailed(object sender, ScriptEngineFailedEventArgs args)
        {
            // Copy the event to a local first so a handler removed on another thread between the
            // null check and the call cannot leave a null delegate to invoke.
            var handler = ScriptEngineFailed;
            if (handler != null)
            {
                // Handlers run synchronously on the caller's thread, in subscription order; an
                // exception from one stops the rest and propagates to the code that reported the
                // failure.
                handler(sender, args);
            }
        }

        /// <summary>
        /// Called when script loading fails.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        internal static void OnScriptLoadFailed(object sender, ScriptLoadFailedEventArgs args)
        {
            // Same local-copy pattern as the engine failure event, guarding against concurrent
            // unsubscription.
            var handler = ScriptLoadFailed;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Called when script execute fails.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        internal static void OnScriptExecuteFailed(object sender, ScriptExecuteFailedEventArgs args)
        {
            var handler = ScriptExecuteFailed;
            // With no subscribers the failure is silently dropped; nothing here logs or rethrows
            // it.
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Called when unknown failure occurs.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        internal static void OnUnknownFailure(object sender, UnknownFailureEventArgs args)
        {
            // These events are static, so subscribers stay referenced until they unsubscribe.
            var handler = UnknownFailure;
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
