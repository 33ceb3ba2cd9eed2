namespace Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The flow engine's reply for a screen: {"status", "message", "data": {"type": "VIEW", "groupInfo": {...}}}.
    /// </summary>
    public interface IViewDefinition
    {
        string Status { get; set; }

        string Message { get; set; }

        IViewDefinitionData Data { get; set; }
    }

    public interface IViewDefinitionData
    {
        string Type { get; set; }

        IGroupInfo GroupInfo { get; set; }
    }

    /// <summary>
    /// The reply to an action: a new view, or the END/JUMP step with its outcome.
    /// </summary>
    public interface INavigationActionResult
    {
        INavigationActionResultData Data { get; set; }

        string Status { get; set; }

        string Message { get; set; }

        IViewDefinition ViewDefinition { get; set; }
    }

    public interface INavigationActionResultData
    {
        string Type { get; set; }

        string Outcome { get; set; }

        string ScreenID { get; set; }
    }

    /// <summary>
    /// One screen (group) of the flow.
    /// </summary>
    public interface IGroupInfo
    {
        string Id { get; set; }

        string Type { get; set; }

        ITitle Title { get; set; }

        ITitleImage TitleImage { get; set; }

        ITip Tip { get; set; }

        IPrimaryInfo PrimaryInfo { get; set; }

        IFields Fields { get; set; }

        ISummary Summary { get; set; }

        /// <summary>
        /// The screen's actions as loose JSON (an array of {"value", "label"}).
        /// </summary>
        dynamic Actions { get; set; }

        IAdditionalInfo AdditionalInfo { get; set; }

        ICoveredTopics CoveredTopics { get; set; }

        ICoveredForms CoveredForms { get; set; }
    }

    // Holders whose asset is loose JSON, read by key.
    public interface ITitle
    {
        dynamic Asset { get; set; }
    }

    public interface ITip
    {
        dynamic Asset { get; set; }
    }

    public interface IPrimaryInfo
    {
        dynamic Asset { get; set; }
    }

    public interface IFields
    {
        dynamic Asset { get; set; }
    }

    public interface IAdditionalInfo
    {
        dynamic Asset { get; set; }
    }

    public interface ILabel
    {
        dynamic Asset { get; set; }
    }

    public interface ITopic
    {
        dynamic Asset { get; set; }
    }

    public interface IForm
    {
        dynamic Asset { get; set; }
    }

    public interface ITitleImage
    {
        IImageAsset Asset { get; set; }
    }

    /// <summary>
    /// A label whose asset is a text asset.
    /// </summary>
    public interface ISimpleLabel
    {
        ITextAsset Asset { get; set; }
    }

    public interface ISeparator
    {
        ITextAsset Asset { get; set; }
    }

    public interface ICoveredTopics
    {
        ILabel Label { get; set; }

        List<ITopic> Topics { get; set; }
    }

    public interface ICoveredForms
    {
        ILabel Label { get; set; }

        List<IForm> Forms { get; set; }
    }

    /// <summary>
    /// A screen action: Value is the action name the flow moves on.
    /// </summary>
    public interface IAction : System.ICloneable
    {
        string Value { get; set; }

        ISimpleLabel Label { get; set; }

        IAcitonMetaData MetaData { get; set; }

        int RowNumber { get; set; }
    }

    public interface IAcitonMetaData
    {
        string Type { get; set; }
    }

    /// <summary>
    /// The gateway screen's actions: the binding that takes the chosen action.
    /// </summary>
    public interface IGatewayActions
    {
        string Binding { get; set; }
    }

    /// <summary>
    /// The data type of a bound value ("string", "money", "date", ...).
    /// </summary>
    public interface IDataType
    {
        string Type { get; set; }
    }

    /// <summary>
    /// Metadata of assets and modifiers.
    /// </summary>
    public interface IMetaData
    {
        string Ref { get; set; }

        string Role { get; set; }

        string ListType { get; set; }

        int MaxLength { get; set; }

        int MinRows { get; set; }

        int MaxRows { get; set; }

        string Duration { get; set; }

        string MimeType { get; set; }

        string Source { get; set; }
    }

    public interface IModifier
    {
        string Type { get; set; }

        string Value { get; set; }

        IMetaData MetaData { get; set; }
    }

    public interface IInputModifier : IModifier
    {
        string MaxLines { get; set; }
    }

    public interface IModifiers
    {
        List<IModifier> Modifiers { get; set; }
    }

    // The summary screen.
    public interface ISummary
    {
        ISummaryAsset Asset { get; set; }
    }

    public interface ISummaryAsset
    {
        string Binding { get; set; }

        List<string> ModelUUIDs { get; set; }

        List<ISummaryCollectionValue> Values { get; set; }

        ISummaryCollectionValue Totals { get; set; }

        List<IAction> Actions { get; set; }
    }

    public interface ISummaryCollectionValue
    {
        ISummaryCollectionAsset Asset { get; set; }
    }

    public interface ISummaryCollectionAsset
    {
        List<ISummaryGroupValue> Values { get; set; }

        List<IAction> Actions { get; set; }
    }

    public interface ISummaryGroupValue
    {
        ISummaryGroupAsset Asset { get; set; }
    }

    public interface ISummaryGroupAsset
    {
        ISimpleLabel Value { get; set; }

        ISimpleLabel Label { get; set; }

        /// <summary>
        /// Loose JSON: the columns are read by its "rel" key.
        /// </summary>
        dynamic MetaData { get; set; }
    }

    /// <summary>
    /// A request to the interview service for a flow definition.
    /// </summary>
    public class FlowRequest
    {
        public string Topic { get; set; }

        public string Profile { get; set; }

        /// <summary>
        /// The member "context":{...}.
        /// </summary>
        public string ContextJson { get; set; }

        /// <summary>
        /// The member "data":{...}.
        /// </summary>
        public string DataJson { get; set; }

        public string ScreenID { get; set; }

        public string OutCome { get; set; }
    }

    public class UserProfile
    {
    }

    /// <summary>
    /// A screen view model.
    /// </summary>
    public interface IGroupVisualTemplate
    {
        GroupTemplateTypes Type { get; }
    }

    /// <summary>
    /// An asset view model.
    /// </summary>
    public interface IAssetVisualTemplate
    {
        AssetTemplateTypes Type { get; }

        Services.IDataManager DataManager { get; }
    }

    /// <summary>
    /// A field view model that can tell a required answer is missing.
    /// </summary>
    public interface IRequiredFieldAsset
    {
        bool IsRequiredFieldMissing { get; }
    }

    /// <summary>
    /// A view model bound to a data value.
    /// </summary>
    public interface IInputBinding
    {
    }
}
