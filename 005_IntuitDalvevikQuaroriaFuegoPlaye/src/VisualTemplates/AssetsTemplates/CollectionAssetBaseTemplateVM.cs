/*
 * Builds the view model for an asset that holds child assets. The constructor keeps the source
 * asset, adds one to the nesting count when the asset's type parses as Row, and builds the child
 * view models through JSONHelper.GetListOfAssets. LabelTextItems is rebuilt on every read: the
 * label asset is deserialized, tagged with its parent stack path and turned into one view model by
 * AssetVMSelectorFactory. IsLastItem raises a change notification; CollectionItems does not.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using System;
using System.Collections.ObjectModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    /// <summary>
    /// asset template which has a collection of assets inside it(for eg:- StackPanel)
    /// </summary>
    public class CollectionAssetBaseTemplateVM : AssetTemplateBaseVM
    {
        private ICollectionAsset collectionAsset;
        private bool myIsLastItem = true;
        private ObservableCollection<IAssetVisualTemplate> myCollectionItems = new ObservableCollection<IAssetVisualTemplate>();

        /// <summary>
        /// Constructor the works as an intermediate constructor between derived classes and base fields.
        /// </summary>
        /// <param name="collectionAsset"></param>
        /// <param name="dataManager"></param>
        /// <param name="navManager"></param>
        /// <param name="applicabilityAsset"></param>
        /// <param name="collectionNumber"></param>
        public CollectionAssetBaseTemplateVM(ICollectionAsset collectionAsset, IDataManager dataManager, INavigationManager navManager, IApplicabilityAsset applicabilityAsset, IGroupInfo groupInfo, bool isLastItem, int collectionNumber = 0) : base(dataManager, navManager, applicabilityAsset)
        {
            IsLastItem = isLastItem;

            this.collectionAsset = collectionAsset;
            // Incrementing number of collection assets to ignore row nesting more than 2
            AssetTemplateTypes collectionType;
            if (collectionAsset != null)
            {
                if (Enum.TryParse(collectionAsset.Type, out collectionType) &&
                    collectionType == AssetTemplateTypes.Row)
                {
                    // Only Row types add to the count, so a row passed in with 0 hands 1 to its
                    // children, and a row inside it hands on 2.
                    collectionNumber++;
                }
                // With a null asset this is skipped, and CollectionItems stays the empty
                // collection from the field initializer, not null.
                CollectionItems = Utility.JSONHelper.GetListOfAssets(collectionAsset, dataManager, navManager, groupInfo,null,null, collectionNumber);
            }
        }

        /// <summary>
        /// Indicates where the current asset is the last item on the previous visual template
        /// Needed for rendering purposes for some Templates like Question Templates
        /// </summary>
        public bool IsLastItem 
        {
            get
            {
                return myIsLastItem;
            }
            set
            {
                myIsLastItem = value;
                OnPropertyChanged("IsLastItem");
            }
        }

        public ObservableCollection<IAssetVisualTemplate> CollectionItems
        {
            get
            {
                return myCollectionItems;
            }

            set
            {
                // Replacing the collection raises no change notification, unlike IsLastItem.
                // Adding or removing items still notifies through the ObservableCollection itself.
                myCollectionItems = value;
            }

        }

        public ObservableCollection<IAssetVisualTemplate> LabelTextItems
        {
            get
            {
                // Each read runs the deserialization again and returns a new collection. The
                // result is null when there is no asset or no serializer, and empty when there is
                // no usable label.
                return SetLabelText();
            }
        }

        private ObservableCollection<IAssetVisualTemplate> SetLabelText()
        {
            if (collectionAsset == null)
            {
                return null;
            }

            var collection = new ObservableCollection<IAssetVisualTemplate>();

            if (collectionAsset.Label != null)
            {
                if (collectionAsset.Label.Asset != null)
                {
                    var serializer = Core.Fondation.Ioc.Resolve<IJsonSerializer>();
                    if (serializer == null)
                    {
                        Core.Logger.Instance()
                            .Error("AssetVMSelectorFactory->GetASsetVM(): Failed to find JSON serializer");
                        // Returns null here rather than an empty collection, the same as the
                        // no-asset case.
                        return null;
                    }
                    var jObject = serializer.DeserializeInto(null,
                        collectionAsset.Label.Asset.ToString());
                    if (jObject != null)
                    {
                        var role = jObject["type"];
                        if (role != null)
                        {
                            AssetTemplateTypes roleType;
                            // The type is lowercased before parsing, but the constructor parses
                            // the asset type as given. Enum.TryParse is case-sensitive by default,
                            // so the two checks can accept different spellings.
                            if (Enum.TryParse(role.ToString().ToLower(),
                                out roleType))
                            {
                                // For example, ParentAssetStack "root" and Type "row" give
                                // "root.row". A null ParentAssetStack is treated as empty, giving
                                // ".row".
                                jObject["ParentAssetStack"] = collectionAsset.ParentAssetStack + "." + collectionAsset.Type;
                                var frameworkElement = AssetVMSelectorFactory.GetAssetVM(roleType, jObject, DataManager, NavigationManager);
                                // At most one label view model is ever added.
                                collection.Add(frameworkElement);
                            }
                        }
                    }
                }
            }
            
            return collection;
        }
    }
}
