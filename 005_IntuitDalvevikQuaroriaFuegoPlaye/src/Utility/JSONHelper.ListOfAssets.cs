/*
 * Builds a list of view models for display from the children of a dynamic asset's Values. A first
 * pass counts list assets nested inside collection children to decide whether entries repeat. A
 * second pass maps each child's "type" string onto AssetTemplateTypes, refines that type from its
 * modifiers, and asks AssetVMSelectorFactory for a view model. When a Separator is given,
 * separator view models go between entries. Errors are logged and the items built so far are
 * returned.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public partial class JSONHelper
    {
        /// <summary>
        /// Returns null only when MainAsset is null; otherwise it returns a collection, which may
        /// be empty or partly filled.
        /// </summary>
        public static ObservableCollection<IAssetVisualTemplate> GetListOfAssets(dynamic MainAsset, IDataManager DataManager, Interface.INavigationManager NavigationManager = null, IGroupInfo GroupInfo = null, IListAsset listAssets = null, ISeparator Separator = null, int collectionNumber = 0)
        {
            if (MainAsset == null)
            {
                return null;
            }
            ObservableCollection<IAssetVisualTemplate> AssetGroupList = new ObservableCollection<IAssetVisualTemplate>();
            try
            {
                dynamic DynamicValue = MainAsset.Values;
                bool IsRepeat = false;

                if (DynamicValue != null)
                {
                    // Counts list assets inside every collection child, not per collection. For
                    // example, two collections holding one list each give 2, which turns on repeat
                    // mode.
                    int repeatCountForCheck = 0;
                    foreach (var DynamicValueChild in DynamicValue.Children())
                    {
                        var asset = DynamicValueChild["asset"];
                        if (asset != null && asset["type"] != null)
                        {
                            if (asset["type"].ToString() == "collection")
                            {
                                foreach (var val in asset["values"])
                                {
                                    if (val["asset"] != null && val["asset"]["type"].ToString() == "list")
                                    {
                                        repeatCountForCheck++;
                                    }
                                }
                            }
                        }
                    }
                    IsRepeat = repeatCountForCheck > 1;

                    // A one-based position of the current child, passed to the factory. It
                    // advances for every child, including children skipped for a missing or
                    // unknown type.
                    var actionIndexForRepeat = 1;
                    foreach (var DynamicValueChild in DynamicValue.Children())
                    {
                        var asset = DynamicValueChild["asset"];
                        if (asset != null && asset["type"] != null)
                        {
                            var assetType = AssetTemplateTypes.Default;
                            // The lowercased type must equal an enum member name exactly.
                            // Unmatched types produce no view model, but they still count toward
                            // position and separators.
                            if (Enum.TryParse<AssetTemplateTypes>((string)asset["type"].ToString().ToLower(), out assetType))
                            {
                                var isSelected = true;
                                if (asset["type"].ToString().ToLower() == "fieldcollection" || IsRepeat)
                                {
                                    // In repeat or fieldcollection mode only the last child starts
                                    // selected. With Count 3, positions 1 and 2 give false and
                                    // position 3 gives true.
                                    isSelected = !(actionIndexForRepeat < DynamicValue.Count);
                                }

                                if (asset["modifiers"] != null && asset["modifiers"].Count > 0)
                                {
                                    foreach (var child in asset["modifiers"])
                                    {
                                        if (child["value"] != null)
                                        {
                                            string modefierValue = child["value"].ToString();
                                            // Modifiers only refine the type: compact turns
                                            // Boolean into CompactBoolean, and secret turns Text
                                            // into Secret when the modifier's type is "input".
                                            // Later modifiers see the type as already changed.
                                            switch (modefierValue)
                                            {
                                                case "compact":
                                                    if (assetType == AssetTemplateTypes.Boolean)
                                                        assetType = AssetTemplateTypes.CompactBoolean;
                                                    break;

                                                case "secret":
                                                    if (assetType == AssetTemplateTypes.Text
                                                        && child["type"].ToString() == "input")
                                                    {
                                                        assetType = AssetTemplateTypes.Secret;
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }

                                // Writes the parent path into the child JSON before the view model
                                // is built, appending MainAsset's Type to MainAsset's own stack.
                                asset["ParentAssetStack"] = MainAsset.ParentAssetStack + "." + MainAsset.Type;
                                IAssetVisualTemplate viewModel =
                                    AssetVMSelectorFactory.GetAssetVM(assetType, asset, DataManager, NavigationManager, GroupInfo, listAssets, isSelected, actionIndexForRepeat, collectionNumber)
                                    as IAssetVisualTemplate;

                                // The "as" cast gives null for factory results that are not
                                // IAssetVisualTemplate, and those results are dropped.
                                if (viewModel != null)
                                {
                                    AssetGroupList.Add(viewModel);
                                }
                            }
                        }
                        // Adds a separator after every child except the last, so three children
                        // give two separators, even where a child produced no view model.
                        if (Separator != null && actionIndexForRepeat < DynamicValue.Count)
                        {
                            AssetGroupList.Add(new SeperatorAssetTemplateVM(Separator, DataManager));
                        }
                        actionIndexForRepeat++;

                    }


                }

            }
            catch (Exception ex)
            {
                // To log error due to disbalancing JSON
                Logger.Instance().Error("JSONHelper->GetListOfAssets()->De-serialization Failed \n" + MainAsset.Values + "\n", ex);
            }
            // After an exception, this still returns the items added before the failure.
            return AssetGroupList;
        }
    }
}
