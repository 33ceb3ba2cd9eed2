namespace Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services
{
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

    /// <summary>
    /// The back end that supplies the interview's flow definitions (JSON) and takes its data.
    /// </summary>
    public interface IInterviewService
    {
        /// <summary>
        /// Returns the flow definition JSON for the request: the topic's first flow when screenId
        /// is empty and no outcome is given, else the flow the outcome leads to.
        /// </summary>
        string GetFlowDefinition(FlowRequest request, string screenId);
    }

    /// <summary>
    /// The outcome of a data call: Status true on success, Content the reply's data or message.
    /// </summary>
    public class SetDataValueResult
    {
        public bool Status { get; set; }

        public string Content { get; set; }
    }
}
