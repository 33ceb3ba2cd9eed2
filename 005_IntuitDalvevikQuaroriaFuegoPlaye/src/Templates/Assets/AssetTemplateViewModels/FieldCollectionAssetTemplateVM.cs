/*
 * Builds the view model for a field collection asset, exposing its optional result text and
 * additional info as nested asset view models. Each nested part is stored as an asset whose string
 * form is deserialized through the JSON serializer resolved from Ioc. Its "type" value selects an
 * AssetTemplateTypes member, and AssetVMSelectorFactory then builds the child view model with the
 * inherited DataManager and NavigationManager. The two builders differ only in the source property
 * and the path segment they write.
 */
using System;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets.AssetTemplateViewModels
{
    public class FieldCollectionAssetTemplateVM : CollectionAssetBaseTemplateVM, IAssetVisualTemplate
    {
        /// <summary>
        /// Stays null when the constructor receives null, and both builders check it before reading
        /// the asset.
        /// </summary>
        private IFieldCollectionAsset fieldCollection;

        public FieldCollectionAssetTemplateVM(IFieldCollectionAsset fieldCollectionAssets, IDataManager dataManager, INavigationManager navManager, bool isLastItem)
            : base(fieldCollectionAssets, dataManager, navManager, fieldCollectionAssets, null, isLastItem, 0)
        {
            if (fieldCollectionAssets != null)
                fieldCollection = fieldCollectionAssets;
        }

        /// <summary>
        /// Every read calls ConstructResultText, so each access deserializes again and returns a
        /// new collection instead of a cached one.
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> ResultTextItems
        {
            get { return ConstructResultText(); }
        }

        private ObservableCollection<IAssetVisualTemplate> ConstructResultText()
        {
            // Holds at most one item, and stays empty when any value along the chain is missing or
            // the type is unknown.
            ObservableCollection<IAssetVisualTemplate> items = new ObservableCollection<IAssetVisualTemplate>();
            if (fieldCollection != null && fieldCollection.ResultText != null)
            {
                if (fieldCollection.ResultText.Asset != null)
                {
                    var serializer = Ioc.Resolve<IJsonSerializer>();
                    // The asset's string form is parsed into a dynamic object that is then read
                    // and written by key.
                    dynamic staticResult = serializer.DeserializeInto(null, fieldCollection.ResultText.Asset.ToString());
                    if (staticResult != null)
                    {
                        var type = staticResult["type"];
                        if (type != null)
                        {
                            AssetTemplateTypes templateType;
                            // The text is lowercased before a case-sensitive parse, so
                            // "FieldCollection" becomes "fieldcollection" and matches
                            // AssetTemplateTypes.fieldcollection.
                            if (Enum.TryParse(type.ToString().ToLower(), out templateType))
                            {
                                // Records where the child sits: a parent stack "root" and type "x"
                                // give "root.resulttext.x".
                                staticResult["ParentAssetStack"] = fieldCollection.ParentAssetStack + ".resulttext." + fieldCollection.Type;
                                var resultTextVM = AssetVMSelectorFactory.GetAssetVM(templateType, staticResult, DataManager, NavigationManager);
                                items.Add(resultTextVM);
                            }
                        }
                    }
                }
            }
            return items;
        }

        public ObservableCollection<IAssetVisualTemplate> AdditionalInfoItems
        {
            get
            {
                // Like ResultTextItems, this is rebuilt on every read.
                return SetAdditionalInfo();
            }
        }
        
        private ObservableCollection<IAssetVisualTemplate> SetAdditionalInfo()
        {
            // Returns null rather than an empty collection, unlike ConstructResultText.
            if (fieldCollection == null)
                return null;

            var items = new ObservableCollection<IAssetVisualTemplate>();

            var additionalInfo = fieldCollection.AdditionalInfo;
            if (additionalInfo != null && additionalInfo.Asset != null)
            {
                var serializer = Ioc.Resolve<IJsonSerializer>();
                dynamic staticResult = serializer.DeserializeInto(null, additionalInfo.Asset.ToString());
                if (staticResult != null)
                {
                    var type = staticResult["type"];
                    if (type != null)
                    {
                        AssetTemplateTypes templateType;
                        if (Enum.TryParse(type.ToString().ToLower(), out templateType))
                        {
                            // Same path scheme as the result text, with "additionalinfo" as the
                            // middle segment.
                            staticResult["ParentAssetStack"] = fieldCollection.ParentAssetStack + ".additionalinfo." + fieldCollection.Type;
                            var additionalInfoVM = AssetVMSelectorFactory.GetAssetVM(templateType, staticResult, DataManager, NavigationManager);
                            items.Add(additionalInfoVM);
                        }
                    }
                }
            }
            return items;
        }

        public AssetTemplateTypes Type
        {
            get
            {
                // Fixed value for this view model, independent of the wrapped asset's own Type.
                return AssetTemplateTypes.fieldcollection;
            }
        }
    }
}
