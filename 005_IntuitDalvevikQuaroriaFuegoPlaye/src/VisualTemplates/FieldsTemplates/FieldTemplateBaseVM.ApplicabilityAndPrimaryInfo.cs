/*
 * Part of the field view model that reacts to applicability broadcasts by updating Visibility and
 * builds the primary-info and result-text item collections. Both collection properties rebuild a
 * new collection on every read rather than caching one.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class FieldTemplateBaseVM : ViewModelBase
    {
        /// <summary>
        /// Visibility changes only when the helper returns a value for this field's ID; a null
        /// result leaves the current Visibility untouched.
        /// </summary>
        private void HandleApplicability(object sender, EventArgs args)
        {
            var isVisible = ViewModelHelper.GetVisibilityOnBrodcast(ID, args);
            if (isVisible.HasValue)
            {
                Visibility = isVisible.Value;
            }


        }
        public bool LabelTextItemsVisibility { get; set; }


        public ObservableCollection<IAssetVisualTemplate> PrimaryInfoItems
        {
            get
            {
                // Every get re-deserializes the asset and creates a fresh view model, so bindings
                // receive a new collection each time.
                return SetPrimaryInfoText();
            }
        }
        private ObservableCollection<IAssetVisualTemplate> SetPrimaryInfoText()
        {
            var resultTexts = new ObservableCollection<IAssetVisualTemplate>();
            if (fieldAsset.PrimaryInfo != null)
            {
                if (fieldAsset.PrimaryInfo.Asset != null)
                {
                    // The asset is round-tripped through its string form to get a JSON object that
                    // can be modified.
                    var primaryInfoJson = Ioc.Resolve<Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer.IJsonSerializer>().DeserializeInto(null, fieldAsset.PrimaryInfo.Asset.ToString());
                    if (primaryInfoJson != null && primaryInfoJson["type"] != null)
                    {
                        AssetTemplateTypes type;
                        if (Enum.TryParse(primaryInfoJson["type"].ToString().ToLower(), out type))
                        {
                            // The stack path is extended, e.g. "a" with Type "field" becomes
                            // "a.field.primaryinfo".
                            primaryInfoJson["ParentAssetStack"] = fieldAsset.ParentAssetStack + "." + fieldAsset.Type + ".primaryinfo";
                            var resultText = AssetVMSelectorFactory.GetAssetVM(type, primaryInfoJson, DataManager, NavigationManager, GroupInfo);
                            resultTexts.Add(resultText);
                        }
                    }
                }
            }
            // Holds at most one item; empty when the asset, its type key or the enum parse is
            // missing.
            return resultTexts;
        }
        public ObservableCollection<IAssetVisualTemplate> ResultTextItems
        {
            get
            {
                // Also rebuilt on each read.
                return ConstructResultText();
            }
        }

    }
}
