using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    /// <summary>
    /// The IUXService interface defines all the supported operations that should be supported by an UX service to orchestrate
    /// Flow Navigation, flow manipulation and Execution
    /// </summary>
    public interface IUXService
    {
        #region Commands
        /// <summary>
        /// Get the flow definition from the DB.
        /// </summary>
        /// <param name="request">Defines the request parameter for flow to be played.</param>
        /// <returns>The flow definition in serialized from for the requested flow.</returns>
        string GetFlowDefinition(FlowRequest request);

        /// <summary>
        /// Initialize the flow deserialized from JSON to flow view definition objects for v1 API. For circa2011 flow.Initialize the requirement.
        /// </summary>
        /// <param name="flowDefinition">
        /// The serialized view definition defining the flow to be initialized.
        /// For context flow, (if enabledToAutoLoad is set to false) this can be "per topic"
        /// For circa2011 flow, this only "accepts on flow at a time".
        /// </param>
        /// <returns>The view definition defining the first screen for the request flow.</returns>
        IViewDefinition InitializeFlow(string flowDefinition);

        /// <summary>
        /// Get the list of user profiles to populate MyTaxes
        /// </summary>
        /// <returns></returns>
        IList<UserProfile> GetUserProfiles();
        #region Navigation Actions

        /// <summary>
        /// Performs the requested action and returns the view definition defining the next point in the flow.
        /// </summary>
        /// <param name="actionName">The requested action.</param>
        /// <returns>A view definition defining the next point in the flow.</returns>
        INavigationActionResult PerformAction(string actionName);

        /// <summary>
        /// Get the view detail for the requested summary.
        /// </summary>
        /// <param name="actionName">The requested summary.</param>
        /// <returns>The view detail for the requested summary.</returns>
        IViewDefinition GetSummaryRowDetails(string actionName);
        #endregion

        #region DataManagement
        /// <summary>
        /// Get the value for the binding key provided.
        /// </summary>
        /// <param name="bindingKey">The requested binding key.</param>
        /// <returns>The value for the binding key provided.</returns>
        string GetDataValue(string bindingKey);

        /// <summary>
        /// Get the summary data values for the requested summary.
        /// </summary>
        /// <param name="binding">The binding for the summary </param>
        /// <param name="models">The models.</param>
        /// <param name="summary">The summary asset.</param>
        /// <returns>The summary data values for the requested summary.</returns>
        IList<IList<string>> GetSummaryDataValues(string binding, List<string> models, ISummary summary);

        /// <summary>
        /// Set the value for the binding key.
        /// </summary>
        /// <param name="bindingKey">The binding key</param>
        /// <param name="value">The new value for the binding key</param>
        /// <returns>An bool value, which indicates the success or failure of the operation.</returns>
        bool SetDataValue(string bindingKey, string value);

        /// <summary>
        /// This method should be called before calling an action for certain dataModels need to set active models.
        /// For example: Profile dialog has action Add or Edit and we want to set current modal as person as user is on profile screen.
        /// This method should set the active modal as person. Note: this is currently stateless.
        /// </summary>
        /// <param name="model">This is a name of the parmeter that sets the state of modal. In MyTaxes this is person. </param>
        /// <returns></returns>
        bool SetCurrentModel(string model);

        /// <summary>
        /// Evaluates an expression and returns the result as a string.
        /// </summary>
        string Resolve(string expression);
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Returns the data models in serialized string form.
        /// </summary>
        string GetSerializedDataModels();
        #endregion
    }
}
