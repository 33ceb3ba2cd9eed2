/*
 * Builds the view model for a composite asset by deserializing its JSON Values into child entries
 * and turning each entry into a child visual template in Items. Consecutive plain text children
 * are merged into one shared TextAssetTemplateVM through FillInlines. Any other child type, or a
 * text child whose first modifier is "fancy", gets its own view model from AssetVMSelectorFactory,
 * and a fresh text view model is then started for the text that follows. Type reports Inline for
 * bulleted composites and Span otherwise, and SetSubParts reads it while building. Parsing errors
 * are logged, and any items already added stay in Items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using System.Windows;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    /// <summary>
    /// View model for a composite asset whose children are shown as a sequence of child view
    /// models.
    /// </summary>
    public class CompositeAssetTemplateVM : AssetTemplateBaseVM, IAssetVisualTemplate
    {

        /// <summary>
        /// Kept so that Type can read Bulleted after construction.
        /// </summary>
        private ICompositeAsset compositeAsset;
        /// <summary>
        /// Backing store for Items, filled once by SetSubParts during construction.
        /// </summary>
        private ObservableCollection<IAssetVisualTemplate> myItems = new ObservableCollection<IAssetVisualTemplate>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="compositeAssets"></param>
        public CompositeAssetTemplateVM(ICompositeAsset compositeAssets, INavigationManager navManager, IDataManager dataManager, IGroupInfo groupInfo, IListAsset listAsset = null, int itemNumber = 0)
            : base(dataManager, navManager, compositeAssets)
        {
            
           
                // Must be assigned before SetSubParts, because SetSubParts reads Type, and Type
                // reads this field.
                this.compositeAsset = compositeAssets;

                SetSubParts(compositeAssets, listAsset, groupInfo, itemNumber);
           
            
        }

        /// <summary>
        /// Sets the inner VMs 
        /// </summary>
        /// <param name="compositeAssets"></param>
        /// <param name="listAsset">List asset to bind its value to any text asset with empty ""</param>
        private void SetSubParts(ICompositeAsset compositeAssets, IListAsset listAsset,IGroupInfo groupInfo,int itemNumber)
        {
            // With no composite or no Values, Items stays empty.
            if (compositeAssets == null || compositeAssets.Values == null)
                return;

            TextAssetTemplateVM localTextAsset = null;
            if (listAsset != null)
            {
                // Inside a list, the first text view model is a "list" text with an empty value,
                // so it receives the list asset and item number.
                localTextAsset = new TextAssetTemplateVM(new TextAsset() { Value = "", Type = "list" }, this.NavigationManager, this.DataManager, groupInfo,listAsset,itemNumber);
                localTextAsset.BulletAlignment = VerticalAlignment.Center;
            }
            else
                localTextAsset = new TextAssetTemplateVM(null, this.NavigationManager, this.DataManager, groupInfo);

            // True once the current shared text view model is in Items, so later text children add
            // inlines to it without adding it a second time.
            bool isLocalTextAssetSet = false;

            if (compositeAssets != null)
            {
                try
                {
                    IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                    if (serializer == null)
                    {
                        Logger.Instance().Error("AssetVMSelectorFactory->GetASsetVM(): Failed to find JSON serializer");
                        return;
                    }
                    
                    // Each child is expected to hold an "asset" object with a "type" string.
                    // Children lacking either are skipped.
                    var dic =         serializer.DeserializeInto(null ,compositeAssets.Values.ToString());
                    if (dic != null)
                    {
                        var list = dic.Children();
                        foreach (var item in list)
                        {
                            var asset = item["asset"];
                            if (asset != null && asset["type"] != null)
                            {
                                AssetTemplateTypes assetType;
                                // Only type strings that parse to an AssetTemplateTypes value are
                                // handled. Others are skipped without logging.
                                if (Enum.TryParse((string)asset["type"], out assetType))
                                {
                                    switch (assetType)
                                    {
                                        case AssetTemplateTypes.Text:
                                            ITextAsset textAsset = serializer.DeserializeInto(typeof(ITextAsset), item["asset"].ToString());
                                            localTextAsset.ID = textAsset.Id;
                                            // Bulleted composites report Inline, so their merged
                                            // text is aligned to the top.
                                            if (Type == AssetTemplateTypes.Inline)
                                                localTextAsset.VerticalAlignment = VerticalAlignment.Top;
                                            if (textAsset != null)
                                            {
                                                /*to fix required field display issue in bulleted list*/
                                                if (textAsset.Modifiers != null && textAsset.Modifiers.Count > 0 && textAsset.Modifiers[0].Value != null && textAsset.Modifiers[0].Value.ToLower() == "fancy")
                                                {
                                                    // A "fancy" text gets its own view model, and only
                                                    // this branch passes itemNumber on to the factory.
                                                    dynamic assetVM = AssetVMSelectorFactory.GetAssetVM(assetType, asset, DataManager, NavigationManager, null, itemNumber: itemNumber);
                                                    if (assetVM != null)
                                                    {
                                                        Items.Add(assetVM);
                                                    }
                                                    // A new text view model is started so that later
                                                    // text is not merged into the text that came before
                                                    // the fancy one.
                                                    localTextAsset = new TextAssetTemplateVM(null, this.NavigationManager, this.DataManager, groupInfo);
                                                    isLocalTextAssetSet = false;
                                                }
                                                else
                                                {
                                                    // Appends this text's inlines to the shared text
                                                    // view model. For example, the children Text, Text,
                                                    // Image, Text give three items: one text view model
                                                    // holding two texts, the image view model, and a new
                                                    // text view model.
                                                    localTextAsset.FillInlines(textAsset, groupInfo);
                                                    // The shared view model is added when its first text
                                                    // arrives and stays in place while more text is
                                                    // merged into it.
                                                    if (!isLocalTextAssetSet)
                                                    {
                                                        Items.Add((IAssetVisualTemplate)localTextAsset);
                                                        isLocalTextAssetSet = true;
                                                    }
                                                }
                                            }
                                            break;
                                        default:
                                            // Non-text children are built without the item number,
                                            // and results that are not IAssetVisualTemplate are
                                            // dropped.
                                            dynamic assetVM2 = AssetVMSelectorFactory.GetAssetVM(assetType, asset, DataManager, NavigationManager, null);
                                            var newAssetVM = assetVM2 as IAssetVisualTemplate;
                                            if (newAssetVM != null)
                                            {
                                                Items.Add(newAssetVM);
                                            }
                                            // Ends the current text run, so any text after this
                                            // child starts a new text view model.
                                            localTextAsset = new TextAssetTemplateVM(null, this.NavigationManager, this.DataManager, groupInfo);
                                            isLocalTextAssetSet = false;
                                            break;
                                    }

                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged only. The view model keeps whatever Items were built
                    // before the error.
                    Logger.Instance().Error("CompositeFieldTemplateVM->SetSubParts()", ex);
                }
            }
        }


        /// <summary>
        /// Child view models in the order their entries appear in Values.
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> Items
        {
            get
            {
                return myItems;
            }
        }

        /// <summary>
        /// Derived from Bulleted on every read: Inline when bulleted and Span otherwise.
        /// </summary>
        public AssetTemplateTypes Type
        {
            get
            {
                if (compositeAsset.Bulleted)
                    return AssetTemplateTypes.Inline;
                else
                    return AssetTemplateTypes.Span;

            }
        }
    }
}
