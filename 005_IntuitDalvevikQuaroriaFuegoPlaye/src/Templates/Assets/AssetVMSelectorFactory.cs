/*
 * Builds the view model that renders one asset, choosing it by the AssetTemplateTypes value passed
 * in. GetAssetVM resolves the JSON serializer from the Ioc container, then each case gets a typed
 * asset: in some cases it reuses the input when it already implements the expected interface,
 * otherwise it deserializes the input's ToString() text into that interface. The typed asset then
 * goes, with the data manager, navigation manager and whatever optional context that view model
 * takes, into a view-model constructor. Some cases choose between two view models from the asset's
 * contents, and bulleted variants set Bulleted on the asset before construction. Failures inside
 * the switch are rethrown with the template type in the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Fields.FieldTemplateViewModels;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets.AssetTemplateViewModels;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets
{
    /// <summary>
    /// Holds no state; its one method is static, so callers never create an instance.
    /// </summary>
    public class AssetVMSelectorFactory
    {
        /// <summary>
        /// The optional arguments are context that only some cases read. For example,
        /// collectionNumber reaches only the two collection cases. Null comes back for a null
        /// asset, a missing serializer, an unlisted template type, or a case whose guard declines
        /// to build.
        /// </summary>
        public static IAssetVisualTemplate GetAssetVM(AssetTemplateTypes assetemplateType, dynamic asset, IDataManager dataManager, INavigationManager navManager, IGroupInfo groupinfo = null, IListAsset listAsset = null, bool isLastItem = true, int itemNumber = 0, int collectionNumber = 0)
        {
            // Returns before the serializer lookup, so a null asset logs nothing.
            if (asset == null)
                return null;

            // Resolved on every call. If it is missing, an error is logged and null is returned
            // instead of throwing.
            var serializer = Ioc.Resolve<IJsonSerializer>();
            if (serializer == null)
            {
                Logger.Instance().Error("AssetVMSelectorFactory->GetASsetVM(): Failed to find JSON serializer");
                return null;
            }

            // Stays null when no case matches or when a guarded case builds nothing.
            IAssetVisualTemplate result = null;

            // Any deserialization or constructor failure is rethrown as a new Exception that names
            // the template type, with the original as the inner exception.
            try
            {

            switch (assetemplateType)
            {
                case AssetTemplateTypes.Image:
                    // Because asset is dynamic, the type test is made at runtime. A typed image
                    // asset is reused; anything else is read from its string form.
                    IImageAsset imageAsset = asset is IImageAsset ? asset : serializer.DeserializeInto(typeof(IImageAsset), asset.ToString());
                    result = new ImageAssetTemplateVM(imageAsset, dataManager, listAsset, itemNumber);
                    break;

                case AssetTemplateTypes.ListAssetItem:
                    // Always deserialized, even when the input is already an IListAsset. The
                    // listAsset argument is not passed here; the view model gets the freshly
                    // deserialized item.
                    IListAsset listAssetItem = serializer.DeserializeInto(typeof(IListAsset), asset.ToString());
                    result = new ListAssetTemplateVM(listAssetItem, dataManager, navManager);
                    break;

                case AssetTemplateTypes.ErrorMessage:
                case AssetTemplateTypes.ResultText:
                case AssetTemplateTypes.Recommendation:
                    // When Applicability is set, the result-text view model is used. Otherwise it
                    // falls back to the plain text view model, but only if the same object also
                    // implements ITextAsset. If it doesn't, result stays null.
                    IResultTextAsset resultText = serializer.DeserializeInto(typeof(IResultTextAsset), asset.ToString());
                    //ListAsset context might not be available in the case of unAssigned collections
                    if (resultText.Applicability != null)
                        result = new ResultTextAssetTemplateVM(resultText, navManager, dataManager, groupinfo);
                    else
                    {
                        var txtAccset = resultText as ITextAsset;
                        if (txtAccset != null)
                            result = new TextAssetTemplateVM(txtAccset, navManager, dataManager, groupinfo, listAsset, itemNumber);
                    }

                    break;
                case AssetTemplateTypes.BulletedText:
                    // Read as an IResultTextAsset but held as ITextAsset. It is marked bulleted so
                    // the text view model shows it as a bullet item.
                    ITextAsset textAsset = serializer.DeserializeInto(typeof(IResultTextAsset), asset.ToString());
                    textAsset.Bulleted = true;
                    if (textAsset != null) result = new TextAssetTemplateVM(textAsset, navManager, dataManager, groupinfo, listAsset, itemNumber);
                    break;
                case AssetTemplateTypes.SimpleText:
                    asset.ToString();
                    // Simple text is read as a composite asset and built through
                    // CompositeAssetTemplateVM, the same as the bulleted composite below but
                    // without the Bulleted flag.
                    ICompositeAsset compositeBTAsset = serializer.DeserializeInto(typeof(ICompositeAsset), asset.ToString());

                    if (compositeBTAsset != null)
                    {
                        result = new CompositeAssetTemplateVM(compositeBTAsset, navManager, dataManager, groupinfo, listAsset, itemNumber);
                    }
                    break;
                case AssetTemplateTypes.BulletedComposite:
                    asset.ToString();
                    ICompositeAsset compositeBAsset = serializer.DeserializeInto(typeof(ICompositeAsset), asset.ToString());
                    // The flag is set on the deserialized object before construction, so the view
                    // model sees it from the start.
                    compositeBAsset.Bulleted = true;
                    if (compositeBAsset != null)
                    {
                        result = new CompositeAssetTemplateVM(compositeBAsset, navManager, dataManager, groupinfo, listAsset, itemNumber);
                    }
                    break;
                case AssetTemplateTypes.SplashCollection:
                    // Null-coalescing: a typed splash collection is reused, otherwise it is
                    // deserialized from text.
                    ISplashCollectionAsset spashCollectionAsset = asset as ISplashCollectionAsset ?? serializer.DeserializeInto(typeof(ISplashCollectionAsset), asset.ToString());
                    result = new SplashCollectionAssetTemplateVM(spashCollectionAsset, dataManager, navManager, groupinfo);
                    break;
                case AssetTemplateTypes.Collection:
                    ICollectionAsset collAsset = asset as ICollectionAsset ?? serializer.DeserializeInto(typeof(ICollectionAsset), asset.ToString());
                    // isLastItem and collectionNumber are handed on unchanged to the collection
                    // view model.
                    result = new CollectionAssetTemplateVM(collAsset, dataManager, navManager, groupinfo, isLastItem, collectionNumber);
                    break;
                case AssetTemplateTypes.BulletedCollection:
                    ICollectionAsset collAssetbc = asset as ICollectionAsset ?? serializer.DeserializeInto(typeof(ICollectionAsset), asset.ToString());
                    // A reused input object is the caller's own reference, so setting Bulleted
                    // here changes the caller's asset too.
                    collAssetbc.Bulleted = true;
                    result = new CollectionAssetTemplateVM(collAssetbc, dataManager, navManager, groupinfo, isLastItem, collectionNumber);
                    break;
                case AssetTemplateTypes.Distinctions:
                    var distAsset = serializer.DeserializeInto(typeof(IDistinctionAsset), asset.ToString());
                    result = new DistinctionsAssetTemplateVM(distAsset, dataManager); 
                    break;
                case AssetTemplateTypes.MultiInput:
                    var miaAsset = serializer.DeserializeInto(typeof(IMultiInputAsset), asset.ToString());

                    // Each link of Value.Asset.Values must be non-null. If any is null, no view
                    // model is built and null is returned.
                    if (miaAsset != null && miaAsset.Value != null && miaAsset.Value.Asset != null && miaAsset.Value.Asset.Values != null)
                    {
                        // More than six values selects the card layout. For example, 7 values
                        // gives the card layout, while 6 stays on the standard multi-input view.
                        if ((double)miaAsset.Value.Asset.Values.Count > 6)
                        {
                            result = new MultiInputCardLayoutFieldTemplateVM(miaAsset, navManager, dataManager); 
                        }
                        else
                        {
                            result = new MultiInputFieldTemplateVM(miaAsset, navManager, dataManager); 
                        }
                    }

                    break;

                case AssetTemplateTypes.DropDown: //DropDown is not used in V7.  It was converted to Choice.  Currently rolling into Choice.
                case AssetTemplateTypes.Choice:
                    // Only the first modifier is compared, with case-sensitive string equality.
                    // Modifiers of ["compact", "x"] give a compact choice, but ["x", "compact"]
                    // gives the regular one.
                    IChoiceAsset choiceAsset = serializer.DeserializeInto(typeof(IChoiceAsset), asset.ToString());

                    //If choice asset with "compact" modifier, then create a compact choice
                    if (choiceAsset != null && choiceAsset.Modifiers != null && choiceAsset.Modifiers.Count > 0 && choiceAsset.Modifiers[0].Value == "compact")
                    {
                        result = new CompactChoiceTemplateVM(choiceAsset, navManager, dataManager, groupinfo);
                    }
                    else
                    {
                        result = new ChoiceTemplateVM(choiceAsset, navManager, dataManager, groupinfo);
                    }

                    break;
                case AssetTemplateTypes.MultiSelect:
                    IMultiselectAsset msAsset = serializer.DeserializeInto(typeof(IMultiselectAsset), asset.ToString());
                    result = new MultiSelectTemplateVM(msAsset, navManager, dataManager, groupinfo);
                    break;

                case AssetTemplateTypes.Input:
                case AssetTemplateTypes.DateInput:
                case AssetTemplateTypes.TextInput:
                    IInputAsset inputAsset = null;

                    // A typed input asset is cast and reused; otherwise it is deserialized from
                    // its text.
                    if (!(asset is IInputAsset))
                    {
                        inputAsset = serializer.DeserializeInto(typeof(IInputAsset), asset.ToString());
                    }
                    else
                    {
                        inputAsset = (IInputAsset) asset;
                    }

                    List<IModifier> modifiers = null;

                    if (inputAsset.Modifiers != null)
                    {
                        // OfType drops any entry that isn't an IModifier. When the asset has no
                        // modifiers, null rather than an empty list is passed to the view model.
                        modifiers = inputAsset.Modifiers.OfType<IModifier>().ToList();
                    }

                    result = new InputFieldTemplateVM(inputAsset, navManager, dataManager, modifiers);
                    break;

                case AssetTemplateTypes.FieldCollection:
                    IFieldCollectionAsset fciAsset = serializer.DeserializeInto(typeof(IFieldCollectionAsset), asset.ToString());
                    // Takes isLastItem but no group info, unlike the collection cases.
                    result = new FieldCollectionAssetTemplateVM(fciAsset, dataManager, navManager, isLastItem);
                    break;

                case AssetTemplateTypes.Video:
                    IVideoAsset vidAsset = serializer.DeserializeInto(typeof(IVideoAsset), asset.ToString());
                    result = new VideoAssetTemplateVM(vidAsset, dataManager, navManager);
                    break;

                case AssetTemplateTypes.TabularData:
                    ITabularDataAsset tdiAsset = serializer.DeserializeInto(typeof(ITabularDataAsset), asset.ToString());
                    result = new TabularDataTemplateVM(tdiAsset, dataManager, navManager);
                    break;

                // Unlike the Choice case, this always builds the compact view model, whatever
                // modifiers the asset carries.
                case AssetTemplateTypes.CompactChoice:
                    IChoiceAsset compactChoiceAsset = null;

                    if (!(asset is IChoiceAsset))
                    {
                        compactChoiceAsset = serializer.DeserializeInto(typeof(IChoiceAsset), asset.ToString());
                    }
                    else
                    {
                        compactChoiceAsset = (IChoiceAsset)asset;
                    }

                    result = new CompactChoiceTemplateVM(compactChoiceAsset, navManager, dataManager, groupinfo);
                    break;

                case AssetTemplateTypes.Action:
                    IActionAsset actionAsset = null;

                    // Same reuse-or-deserialize pattern as the input and compact-choice cases.
                    if (!(asset is IActionAsset))
                    {
                        actionAsset = serializer.DeserializeInto(typeof(IActionAsset), asset.ToString());
                    }
                    else
                    {
                        actionAsset = (IActionAsset)asset;
                    }

                    result = new ActionTemplateVM(actionAsset, navManager, dataManager, groupinfo);
                    break;
            }
        }
            catch (Exception ex)
            {
                // The enum value's name is joined into the message, so the log shows which
                // template type failed.
                throw new Exception("FieldVMSelectorFactory->GetPartVM -- Failed to create a asset VM for " + assetemplateType, ex);
            }

            // Null here means no view model was built for this asset.
            return result;
        }

    }
}
