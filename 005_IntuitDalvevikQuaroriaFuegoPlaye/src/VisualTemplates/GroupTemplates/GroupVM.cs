/*
 * View model for a group screen. It turns the group info into header sections (title, tip, primary
 * info, additional info and title image) and into field items, and it sends action-button commands
 * to the navigation manager. Setting GroupInfo rebuilds FieldItems once. Each header collection is
 * rebuilt on every property read: the section's asset JSON is deserialized, its "type" is read,
 * and AssetVMSelectorFactory supplies the view model. The constructor subscribes to two
 * broadcaster events. One stores a choice asset, which is later written to the data manager when
 * an action fires on a NavQandA screen. The other removes both subscriptions. ExecuteAction blocks
 * any action other than "prev" while a required field is missing or a tooltip error is active.
 */
namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.GroupTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;
    using Core.EventArguments;
    using Core.Fondation;
    using Interface;
    using Interfaces.Model;
    using Interfaces.Serializer;
    using Interfaces.Services;
    using Templates;
    using Templates.Assets;
    using Utility;
    using Utility.ViewModel;
    using VisualTemplates.AssetsTemplates;
    using VisualTemplates.FieldsTemplates;

    public class GroupVM : ViewModelBase
    {
        #region Variables

        private ObservableCollection<IAssetVisualTemplate> myPrimaryInfoItems = new ObservableCollection<IAssetVisualTemplate>();

        /// <summary>
        /// Null until a NavQandA broadcast carrying NavQandAEventArgs arrives.
        /// SetBindingForNavQAndA reads it to find the choice that matches an action.
        /// </summary>
        private IChoiceAsset choiceAsset;

        private IGroupInfo groupInfo;

        /// <summary>
        /// Created lazily by ActionCommand on first read and reused after that.
        /// </summary>
        private RelayCommand<string> myActionCommand;

        /// <summary>
        /// Created lazily by ShowTitleImage on first read and reused after that.
        /// </summary>
        private ICommand myShowTitleImage;

        #endregion

        #region 'Ctor'

        /// <summary>
        /// Initializes a new instance of the GroupVM class.
        /// </summary>
        /// <param name="groupInfo">gets a reference to group</param>
        /// <param name="navManager">get a reference to navigation manager</param>
        /// <param name="dataManager">gets a reference to data manager</param>
        public GroupVM(IGroupInfo groupInfo, INavigationManager navManager, IDataManager dataManager)
            : base(dataManager, navManager)
        {
            // The value is assigned through the property rather than the field, so
            // SelectFieldTemplate runs here and FieldItems is filled. The base constructor has
            // already stored the data and navigation managers that SelectFieldTemplate passes on.
            this.GroupInfo = groupInfo;
            this.choiceAsset = null;
            ToolTipHelper.HideToolTip();
            // Both handlers stay attached to the broadcaster until a DisposeAndUnsubscribe event
            // arrives.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.IsNavQAndA, new EventHandler(this.SetGroupType));
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, new EventHandler(this.DisposeAndUnsbscribe));
        }

        private void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            // New EventHandler objects are passed to Unsubscribe. In .NET, delegates for the same
            // method on the same instance compare equal, so these identify the handlers added in
            // the constructor.
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.IsNavQAndA, new EventHandler(this.SetGroupType));
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, new EventHandler(this.DisposeAndUnsbscribe));
            ToolTipHelper.HideToolTip();
        }

        private void SetGroupType(object sender, EventArgs e)
        {
            // Event args of any other type are ignored, and choiceAsset keeps its previous value.
            NavQandAEventArgs args = e as NavQandAEventArgs;
            if (args != null)
            {
                this.choiceAsset = args.ChoiceAsset;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets asset details
        /// </summary>
        public IGroupInfo GroupInfo
        {
            get
            {
                return this.groupInfo;
            }

            set
            {
                // Each assignment replaces FieldItems with a freshly built collection. The view
                // models from the earlier value are not reused.
                this.groupInfo = value;
                this.SelectFieldTemplate();
            }
        }

        /// <summary>
        /// Gets title items for group header
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> TitleItems
        {
            get
            {
                // Every read builds a new collection with new asset view models, so binding twice
                // gives two distinct sets.
                return this.SetTitleText();
            }
        }

        /// <summary>
        /// Set items in title
        /// </summary>
        /// <returns>return obsevable collection IAssetVisualTemplate</returns>
        private ObservableCollection<IAssetVisualTemplate> SetTitleText()
        {
            ObservableCollection<IAssetVisualTemplate> titleItems = new ObservableCollection<IAssetVisualTemplate>();
            // groupInfo itself is dereferenced without a check, so this getter needs GroupInfo to
            // be non-null. If Title or its Asset is null, the result is an empty collection.
            if (this.groupInfo.Title != null)
            {
                if (this.groupInfo.Title.Asset != null)
                {
                    IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                    dynamic textAsset = serializer.DeserializeInto(null, this.groupInfo.Title.Asset.ToString());
                    AssetTemplateTypes templateType;
                    if (textAsset != null && textAsset["type"] != null)
                    {
                        // The type name is lowercased and then matched by the case-sensitive
                        // TryParse overload. It must therefore equal an AssetTemplateTypes member
                        // name exactly. Any unmatched type leaves the collection empty rather than
                        // throwing.
                        if (Enum.TryParse(textAsset["type"].ToString().ToLower(), out templateType))
                        {
                            // The path is recorded on the deserialized asset before the factory
                            // sees it. For a group Type of "contact", the path is ".contact".
                            textAsset["ParentAssetStack"] = "." + this.groupInfo.Type;
                            dynamic tempAssetVM =
                                AssetVMSelectorFactory.GetAssetVM(templateType, textAsset, this.DataManager, this.NavigationManager, this.groupInfo);

                            titleItems.Add(tempAssetVM);
                        }
                    }
                }
            }

            return titleItems;
        }

        /// <summary>
        /// Gets tip items for group header
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> TipItems
        {
            get
            {
                return this.SetTipText();
            }
        }

        /// <summary>
        /// Set items in tip
        /// </summary>
        /// <returns>return obsevable collection IAssetVisualTemplate</returns>
        private ObservableCollection<IAssetVisualTemplate> SetTipText()
        {
            ObservableCollection<IAssetVisualTemplate> tipItems = new ObservableCollection<IAssetVisualTemplate>();
            // Same flow as the title section, but with the combined null check on Tip and its
            // Asset.
            if (this.groupInfo.Tip != null && this.groupInfo.Tip.Asset != null)
            {
                IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                dynamic textAsset = serializer.DeserializeInto(null, this.groupInfo.Tip.Asset.ToString());
                AssetTemplateTypes templateType;
                if (textAsset != null && textAsset["type"] != null)
                {
                    if (Enum.TryParse(textAsset["type"].ToString().ToLower(), out templateType))
                    {
                        // With Type "contact", this becomes ".contact.tip", which keeps the tip's
                        // path apart from the title's path.
                        textAsset["ParentAssetStack"] = "." + this.groupInfo.Type + ".tip";
                        dynamic tempAssetVM =
                            AssetVMSelectorFactory.GetAssetVM(templateType, textAsset, this.DataManager, this.NavigationManager, this.groupInfo);

                        tipItems.Add(tempAssetVM);
                    }
                }
            }

            return tipItems;
        }

        /// <summary>
        /// Gets primary info items for group header
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> PrimaryInfoItems
        {
            get
            {
                return this.SetPrimaryInfoText();
            }
        }

        /// <summary>
        /// Set items in primary info
        /// </summary>
        /// <returns>return observable collection IAssetVisualTemplate</returns>
        private ObservableCollection<IAssetVisualTemplate> SetPrimaryInfoText()
        {
            ObservableCollection<IAssetVisualTemplate> primaryItems = new ObservableCollection<IAssetVisualTemplate>();
            if (this.groupInfo.PrimaryInfo != null)
            {
                if (this.groupInfo.PrimaryInfo.Asset != null)
                {
                    IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                    dynamic textAsset = serializer.DeserializeInto(null, this.groupInfo.PrimaryInfo.Asset.ToString());
                    AssetTemplateTypes templateType;
                    if (textAsset != null && textAsset["type"] != null)
                    {
                        if (Enum.TryParse(textAsset["type"].ToString().ToLower(), out templateType))
                        {
                            // With Type "contact", this becomes ".contact.primaryinfo".
                            textAsset["ParentAssetStack"] = "." + this.groupInfo.Type + ".primaryinfo";
                            dynamic tempAssetVM =
                                AssetVMSelectorFactory.GetAssetVM(templateType, textAsset, this.DataManager, this.NavigationManager, this.groupInfo);

                            primaryItems.Add(tempAssetVM);
                        }
                    }
                }
            }

            return primaryItems;
        }

        /// <summary>
        /// Gets additioanl info items for group header
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> AdditionalInfoItems
        {
            get
            {
                return this.SetAdditionalInfo();
            }
        }

        /// <summary>
        /// Set items in additioanl info
        /// </summary>
        /// <returns>return observable collection IAssetVisualTemplate</returns>
        private ObservableCollection<IAssetVisualTemplate> SetAdditionalInfo()
        {
            // As with the other header sections, both the AdditionalInfo object and its Asset are
            // null-checked before the ToString call.
            IAdditionalInfo info = this.groupInfo.AdditionalInfo;
            ObservableCollection<IAssetVisualTemplate> additionalItems = new ObservableCollection<IAssetVisualTemplate>();
            if (info != null && info.Asset != null)
            {
                IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                dynamic textAsset = serializer.DeserializeInto(null, info.Asset.ToString());
                AssetTemplateTypes templateType;
                if (textAsset != null && textAsset["type"] != null)
                {
                    if (Enum.TryParse(textAsset["type"].ToString().ToLower(), out templateType))
                    {
                        // With Type "contact", this becomes ".contact.additionalinfo".
                        textAsset["ParentAssetStack"] = "." + this.groupInfo.Type + ".additionalinfo";
                        dynamic tempAssetVM =
                            AssetVMSelectorFactory.GetAssetVM(templateType, textAsset, this.DataManager, this.NavigationManager, this.groupInfo);
                        additionalItems.Add(tempAssetVM);
                    }
                }
            }

            return additionalItems;
        }

        /// <summary>
        /// Gets Action Command
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (this.myActionCommand == null)
                {
                    // The lambda forwards the command parameter, which is the button's action
                    // name, to the overridable ExecuteAction.
                    this.myActionCommand = new RelayCommand<string>(o => this.ExecuteAction(o));
                }

                return this.myActionCommand;
            }
        }

        /// <summary>
        /// Execute action for action button
        /// </summary>
        /// <param name="param"> get param as string</param>
        protected virtual void ExecuteAction(string param)
        {
            // A null parameter, or "prev" in any letter case, skips validation so the user can
            // always go back. For example, "PREV" navigates at once, while "Next" is checked
            // first.
            if (param != null && param.ToLower() != "prev")
            {
                // Validation walks the current FieldItems, including fields nested inside
                // collection assets.
                if (this.RequiredFieldMissing(this.FieldItems))
                {
                    return;
                }

                // ToolTipHelper.IsError is static state shared across view models. Any active
                // tooltip error blocks forward navigation here.
                if (ToolTipHelper.IsError)
                {
                    return;
                }
            }

            // This runs before NavigateAction, so the selected choice's value reaches the data
            // manager before navigation starts.
            this.SetBindingForNavQAndA(param);
            if (this.NavigationManager != null)
            {
                this.NavigationManager.NavigateAction(param);
            }
        }

        /// <summary>
        /// To check weather required field is misssing or not.Iteratively find nested required field until true. It improves 
        /// performance when we have nested Group and collection  and required field.
        /// </summary>
        /// <param name="Items">get collection of amy instance of IAssetVisualTemplate</param>
        /// <returns>get weather required field is empty or not.</returns>
        private bool RequiredFieldMissing(ObservableCollection<IAssetVisualTemplate> Items)
        {
            bool requiredFieldMissing = false;
            // A null collection counts as having no missing fields.
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    var collectionItem = item as CollectionAssetBaseTemplateVM;
                    if (collectionItem != null)
                    {
                        // The nested result is accumulated in requiredFieldMissing, so a missing
                        // field found in an earlier collection is kept even if a later collection
                        // reports false.
                        // Items that are themselves IRequiredFieldAsset still return true at once.
                        requiredFieldMissing = this.RequiredFieldMissing(collectionItem.CollectionItems) || requiredFieldMissing;
                    }

                    // A collection item is also checked as a required field itself, after its
                    // children have been searched.
                    var requiredFieldAsset = item as IRequiredFieldAsset;
                    if (requiredFieldAsset != null && requiredFieldAsset.IsRequiredFieldMissing)
                    {
                        return true;
                    }
                }
            }

            return requiredFieldMissing;
        }

        private void SetBindingForNavQAndA(string param)
        {
            // This acts only when a choice asset was broadcast and the navigation manager still
            // reports a NavQandA screen.
            if (this.choiceAsset != null && this.NavigationManager.IsNavQandAScreen)
            {
                string bindingPath = null;
                string bindingValue = null;
                if (this.choiceAsset.Choices != null)
                {
                    foreach (IChoice choice in choiceAsset.Choices)
                    {
                        // The first choice whose ActionBinding equals the action name exactly
                        // (ordinal, case-sensitive) supplies the value. For example, action "yes"
                        // picks the choice bound to "yes" and writes its Value to the asset's
                        // Binding path.
                        if (choice.ActionBinding != null && choice.ActionBinding == param)
                        {
                            bindingPath = choiceAsset.Binding;
                            bindingValue = choice.Value;
                            break;
                        }
                    }
                }

                // Nothing is written unless both the binding path and the value are non-empty.
                if (!string.IsNullOrEmpty(bindingPath) && !string.IsNullOrEmpty(bindingValue))
                {
                    this.DataManager.SetDataValue(bindingPath, bindingValue);
                }

                // The flag is cleared even when no choice matched, so later actions skip this step
                // until the flag is set again.
                this.NavigationManager.IsNavQandAScreen = false;
            }
        }

        /// <summary>
        /// Gets ActionList for given group asset
        /// </summary>
        public List<IAction> ActionList
        {
            get
            {
                // The list is rebuilt on every read. Actions is enumerated without a null check,
                // so it must be non-null.
                IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                List<IAction> actionList = new List<IAction>();
                foreach (dynamic action in this.groupInfo.Actions)
                {
                    // If an action wraps its data in an "asset" member, only that member is
                    // deserialized into IAction. Otherwise the whole action object is
                    // deserialized.
                    dynamic obj = action["asset"] != null ? serializer.DeserializeInto(typeof(IAction), action["asset"].ToString()) : serializer.DeserializeInto(typeof(IAction), action.ToString());
                    actionList.Add(obj);
                }

                return actionList;
            }
        }

        /// <summary>
        /// Gets FieldsList for given group asset.
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> FieldItems { get; set; }

        /// <summary>
        /// Creates field adds to field list
        /// </summary>
        private void SelectFieldTemplate()
        {
            // This empty collection is what FieldItems receives when groupInfo is null or has no
            // fields and no summary.
            ObservableCollection<IAssetVisualTemplate> fieldsList = new ObservableCollection<IAssetVisualTemplate>();
            if (this.groupInfo != null)
            {
                if (this.groupInfo.Fields != null && this.groupInfo.Fields.Asset != null)
                {
                    IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                    dynamic textAsset = serializer.DeserializeInto(null, this.groupInfo.Fields.Asset.ToString());
                    // The path is set before GetAssets builds the child view models. With Type
                    // "contact", it becomes ".contact.field".
                    textAsset["ParentAssetStack"] = "." + this.groupInfo.Type + ".field";
                    // The result of GetAssets is cast to the observable collection type and
                    // replaces the empty default list.
                    fieldsList = (ObservableCollection<IAssetVisualTemplate>)JSONHelper.GetAssets(textAsset, this.DataManager, this.NavigationManager, this.GroupInfo);
                }

                if (this.groupInfo.Summary != null)
                {
                    // The summary editor is appended after any field assets, so it shows last. It
                    // is added even when Fields is null.
                    var summaryInlineEditVM = new SummaryInlineEditFieldTemplateVM(this.groupInfo.Summary, this.NavigationManager, this.DataManager, this.groupInfo);
                    if (summaryInlineEditVM != null)
                    {
                        fieldsList.Add(summaryInlineEditVM);
                    }
                }
            }

            // FieldItems is assigned on every call, including when groupInfo is null.
            this.FieldItems = fieldsList;
        }

        /// <summary>
        /// Caption text for title image
        /// </summary>
        public string TitleImageCaption
        {
            get
            {
                return this.GetTitleImageCaption();
            }
        }

        /// <summary>
        /// To get title image caption
        /// </summary>
        /// <returns>return caption as a string</returns>
        private string GetTitleImageCaption()
        {
            // Each link from TitleImage down to the caption's Asset is checked. Any null link
            // yields an empty string instead of throwing.
            if (this.groupInfo.TitleImage != null && this.groupInfo.TitleImage.Asset != null && this.groupInfo.TitleImage.Asset.Caption != null && this.groupInfo.TitleImage.Asset.Caption.Asset != null)
            {
                return this.groupInfo.TitleImage.Asset.Caption.Asset.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets titleimage items for group header
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> TitleImageItems
        {
            get
            {
                return this.SetTitleImage();
            }
        }

        /// <summary>
        /// Set items in titleimage
        /// </summary>
        /// <returns>return obsevable collection IAssetVisualTemplate</returns>
        private ObservableCollection<IAssetVisualTemplate> SetTitleImage()
        {
            ObservableCollection<IAssetVisualTemplate> titleImageItems = new ObservableCollection<IAssetVisualTemplate>();
            if (this.groupInfo.TitleImage != null && this.groupInfo.TitleImage.Asset != null)
            {
                // This writes the path directly onto the TitleImage asset held by groupInfo,
                // rather than onto a freshly deserialized object. With Type "contact", the path is
                // ".contact.titleimage".
                this.groupInfo.TitleImage.Asset.ParentAssetStack = "." + this.groupInfo.Type + ".titleimage";
                // The template type is fixed to Image, so unlike the other sections no "type"
                // lookup or TryParse step is involved.
                IAssetVisualTemplate tempAssetVM = AssetVMSelectorFactory.GetAssetVM(AssetTemplateTypes.Image, this.groupInfo.TitleImage.Asset, this.DataManager, this.NavigationManager, this.groupInfo, null, true, 0, 0);
                titleImageItems.Add(tempAssetVM);
            }

            return titleImageItems;
        }

        /// <summary>
        /// Call NavigationManager to view the titleimage
        /// </summary>
        /// <param name="obj">get a string parameter</param>
        private void ViewTitleImage(string obj)
        {
            // Modifiers is dereferenced for its Count, so it must be non-null once the caption
            // asset exists. With at least one modifier, the first modifier's MetaData is sent to
            // the navigation manager. The obj parameter is not used.
            if (this.groupInfo.TitleImage != null && this.groupInfo.TitleImage.Asset != null && this.groupInfo.TitleImage.Asset.Caption != null && this.groupInfo.TitleImage.Asset.Caption.Asset != null && this.groupInfo.TitleImage.Asset.Caption.Asset.Modifiers.Count > 0 && this.groupInfo.TitleImage.Asset != null)
            {
                this.NavigationManager.OnShowImageClicked(this.groupInfo.TitleImage.Asset.Caption.Asset.Modifiers[0].MetaData);
            }
        }

        /// <summary>
        /// Gets ShowTitleImage Command
        /// </summary>
        public ICommand ShowTitleImage
        {
            get
            {
                if (this.myShowTitleImage == null)
                {
                    // The command's string parameter is passed through, but ViewTitleImage does
                    // not use it. It depends only on the group's TitleImage.
                    this.myShowTitleImage = new RelayCommand<string>(o => this.ViewTitleImage(o));
                }

                return this.myShowTitleImage;
            }
        }

        #endregion
    }
}
