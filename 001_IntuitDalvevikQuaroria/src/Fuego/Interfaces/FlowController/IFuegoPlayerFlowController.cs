using System;

namespace Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController
{
    /// <summary>
    /// The interview flow engine as the player sees it: every call answers with the script's JSON
    /// reply ({"status", "message", "data"}) as a string.
    /// </summary>
    public interface IFuegoPlayerFlowController
    {
        /// <summary>
        /// Raised when the script forces the next step; the action name is the CallbackEventArgs parameter.
        /// </summary>
        event EventHandler ForceDoNextCallback;

        /// <summary>
        /// Raised when the script publishes UI updates, as JSON in the CallbackEventArgs parameter.
        /// </summary>
        event EventHandler UiUpdateCallback;

        IntializationResult Init();

        string SetFlowDefinition(string flowDefinition);

        string ValidateView(string actionName);

        string StartFlow();

        string DoNext(string actionName, bool validationFlag);

        string GetDataVal(string bindingKey);

        string SetDataVal(string bindingKey, string value);

        string SetData(string topLevelData);

        string FormatDataVal(string bindingKey, string value);

        string FormatRawValue(string format, string value);

        string GetSerializedDataModels();

        string SetCurrentModel(string dataModelGuid);

        string Resolve(string expression);

        string ValidateDataVal(string bindingKey, string value);

        string GetDataType(string bindingKey);

        string SpliceMultiInput(string collectionRef, int indexToRemove);

        string GetApplicability();

        string GetFuegoJSVersion();

        string Evaluate(string expression);
    }

    /// <summary>
    /// The outcome of IFuegoPlayerFlowController.Init.
    /// </summary>
    public class IntializationResult
    {
        public bool Success { get; set; }
    }

    /// <summary>
    /// Carries the script's callback text.
    /// </summary>
    public class CallbackEventArgs : EventArgs
    {
        public string Parameter { get; set; }
    }

    /// <summary>
    /// The kinds of flow controller the FlowController factory hands out.
    /// </summary>
    public enum FlowControllersTypes
    {
        GeneralNavigator,
        Auditor,
        ClearScript
    }
}
