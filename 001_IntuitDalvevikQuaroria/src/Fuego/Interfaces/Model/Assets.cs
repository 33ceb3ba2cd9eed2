/*
 * Interfaces for the assets a screen is built from. Screen assets share IApplicabilityAsset, while
 * ILabelAsset and the helper shapes (choices, image metadata, input groups, rows, footers) stand
 * apart from it. Several assets also mix in IModifiers for a modifier list. Question assets extend
 * IFieldAsset, which adds a binding plus label, info and result-text holders, and choice,
 * multiselect and input refine it. Parts with no fixed shape are typed dynamic or object. Fixed
 * parts use the holders declared with the view model, such as ISimpleLabel and ITitleImage.
 */
namespace Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// What every asset of a screen has: id, type, applicability and its place in the asset tree.
    /// </summary>
    public interface IApplicabilityAsset
    {
        string Id { get; set; }

        string Type { get; set; }

        string Applicability { get; set; }

        string ParentAssetStack { get; set; }
    }

    public interface ITextAsset : IApplicabilityAsset, IModifiers
    {
        string Value { get; set; }

        bool Bulleted { get; set; }
    }

    /// <summary>
    /// Adds no members, so it differs from ITextAsset only by its type.
    /// </summary>
    public interface IResultTextAsset : ITextAsset
    {
    }

    /// <summary>
    /// Unlike the other assets, it has no id, type or applicability, only a value.
    /// </summary>
    public interface ILabelAsset
    {
        string Value { get; set; }
    }

    public interface IImageAsset : IApplicabilityAsset, IModifiers
    {
        ISimpleLabel Caption { get; set; }

        IImageMetadata MetaData { get; set; }
    }

    public interface IImageMetadata
    {
        string Ref { get; set; }

        /// <summary>
        /// Width and Height are nullable, so either may be absent.
        /// </summary>
        double? Width { get; set; }

        double? Height { get; set; }
    }

    public interface IVideoAsset : IApplicabilityAsset, IModifiers
    {
        /// <summary>
        /// The video label is an ILabel whose asset is loose JSON, while an image caption is a
        /// typed text asset.
        /// </summary>
        ILabel Label { get; set; }

        IMetaData MetaData { get; set; }
    }

    public interface IActionAsset : IApplicabilityAsset
    {
        ISimpleLabel Label { get; set; }

        /// <summary>
        /// The expression is untyped, so readers must check its runtime shape.
        /// </summary>
        object Exp { get; set; }
    }

    public interface IListAsset : IApplicabilityAsset
    {
        IMetaData MetaData { get; set; }

        List<object> Values { get; set; }
    }

    public interface ICompositeAsset : IApplicabilityAsset, IModifiers
    {
        bool Bulleted { get; set; }

        dynamic Values { get; set; }
    }

    public interface ICollectionAsset : IApplicabilityAsset, IModifiers
    {
        bool Bulleted { get; set; }

        ILabel Label { get; set; }

        dynamic Values { get; set; }
    }

    /// <summary>
    /// Header, row and footer assets of a table have this shape, with their own info, result text
    /// and actions.
    /// </summary>
    public interface IFieldCollectionAsset : ICollectionAsset
    {
        IAdditionalInfo AdditionalInfo { get; set; }

        ILabel ResultText { get; set; }

        List<IAction> Actions { get; set; }
    }

    public interface ISplashCollectionAsset : IApplicabilityAsset
    {
        ITitleImage Splash { get; set; }
    }

    public interface IDistinctionAsset : IApplicabilityAsset
    {
        /// <summary>
        /// The separator's asset is a text asset, and the distinction's values stay loose.
        /// </summary>
        ISeparator Separator { get; set; }

        dynamic Values { get; set; }
    }

    /// <summary>
    /// A question: the answer is kept under Binding.
    /// </summary>
    public interface IFieldAsset : IApplicabilityAsset
    {
        string Binding { get; set; }

        ILabel Label { get; set; }

        IAdditionalInfo AdditionalInfo { get; set; }

        IPrimaryInfo PrimaryInfo { get; set; }

        ILabel ResultText { get; set; }
    }

    public interface IChoiceAsset : IFieldAsset, IModifiers
    {
        List<IChoice> Choices { get; set; }

        /// <summary>
        /// Columns is a double, not an integer.
        /// </summary>
        double Columns { get; set; }
    }

    public interface IChoice
    {
        /// <summary>
        /// IChoice spells the member ID, while IMultiselectChoice spells it Id.
        /// </summary>
        string ID { get; set; }

        ILabel Label { get; set; }

        string Value { get; set; }

        List<IAdditionalInfo> AdditionalInfo { get; set; }

        string Applicability { get; set; }

        string ActionBinding { get; set; }

        string Binding { get; set; }

        object ChoiceDetail { get; set; }
    }

    public interface IMultiselectAsset : IFieldAsset, IModifiers
    {
        List<IMultiselectChoice> Choices { get; set; }
    }

    public interface IMultiselectChoice
    {
        string Id { get; set; }

        ILabel Label { get; set; }

        string Value { get; set; }

        string Binding { get; set; }

        List<IAdditionalInfo> AdditionalInfo { get; set; }

        string Applicability { get; set; }

        /// <summary>
        /// Exclusive is nullable, so a choice may leave it unset.
        /// </summary>
        bool? Exclusive { get; set; }
    }

    /// <summary>
    /// Does not mix in IModifiers: its own Modifiers list holds IInputModifier, which adds
    /// MaxLines.
    /// </summary>
    public interface IInputAsset : IFieldAsset
    {
        List<IInputModifier> Modifiers { get; set; }

        double Columns { get; set; }

        IMetaData MetaData { get; set; }
    }

    // Grids: multi-input (rows of inputs bound to a collection) and tabular data.
    public interface IDataGridAsset : IApplicabilityAsset
    {
        ILabel Label { get; set; }
    }

    public interface IMultiInputAsset : IDataGridAsset
    {
        string Binding { get; set; }

        IMetaData MetaData { get; set; }

        /// <summary>
        /// The value is one IInputGroup whose asset holds the input values and their actions.
        /// </summary>
        IInputGroup Value { get; set; }

        List<IAction> Actions { get; set; }
    }

    public interface IInputGroup
    {
        IInputGroupAsset Asset { get; set; }
    }

    public interface IInputGroupAsset
    {
        List<object> Values { get; set; }

        List<IAction> Actions { get; set; }
    }

    public interface ITabularDataAsset : IDataGridAsset
    {
        IMetaData MetaData { get; set; }

        IRow Header { get; set; }

        List<IRow> Rows { get; set; }

        IFooter Footer { get; set; }
    }

    /// <summary>
    /// IRow and IFooter have the same shape but are separate types.
    /// </summary>
    public interface IRow
    {
        IFieldCollectionAsset Asset { get; set; }
    }

    public interface IFooter
    {
        IFieldCollectionAsset Asset { get; set; }
    }
}
