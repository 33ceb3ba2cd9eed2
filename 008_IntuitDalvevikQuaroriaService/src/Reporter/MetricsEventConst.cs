namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    /// <summary>
    /// Constant member definition.
    /// </summary>
    public class MetricsEventConst
    {
        /// <summary>
        /// toggle ('SendMetricsInfo') that will be set in the environment variable
        /// </summary>
        public const string SendMetricsInfoToggleSwitch = "Intuit.Dalvevik.Quaroria.Service.Reporter.SendMetricsInfo";

        /// <summary>
        /// Metrics toggle in the Persitent store.
        /// </summary>
        public const string SendMetricsToEFlow = "Intuit.Dalvevik.Quaroria.Service.Reporter.SendMetricsToEFlow";
    }
}
