/*
 * Builds the view model for a splash collection asset. The constructor turns the asset's children
 * into visual templates through JSONHelper.GetListOfAssets. A separate property wraps the asset's
 * splash image in a one-item collection. That image view model is rebuilt on every read of
 * SplashImageCollectionItems, so two reads give two distinct instances. Type reports a fixed
 * template kind.
 */
using System;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets.AssetTemplateViewModels
{
    public class SplashCollectionAssetTemplateVM : AssetTemplateBaseVM, IAssetVisualTemplate
    {
        #region Private fields
        private ISplashCollectionAsset splashCollectionAsset;
        #endregion
        #region constructor
        private ObservableCollection<IAssetVisualTemplate> myCollectionItems = new ObservableCollection<IAssetVisualTemplate>();

        public SplashCollectionAssetTemplateVM(ISplashCollectionAsset splashCollectionAssets, IDataManager dataManager, INavigationManager navManager, IGroupInfo groupInfo = null)
            : base(dataManager, navManager, splashCollectionAssets)
        {
            splashCollectionAsset = splashCollectionAssets;
            // When the asset is null, CollectionItems keeps the empty collection from the field
            // initializer and does not become null.
            if (splashCollectionAsset != null)
            {
                CollectionItems = JSONHelper.GetListOfAssets(splashCollectionAsset, dataManager, navManager, groupInfo);
            }
        }
        #endregion
        #region Property

        public ObservableCollection<IAssetVisualTemplate> SplashImageCollectionItems
        {
            get
            {                
                return GetSplashImage();
            }            
        }

        private ObservableCollection<IAssetVisualTemplate> GetSplashImage()
        {
            ObservableCollection<IAssetVisualTemplate> splashItem = new ObservableCollection<IAssetVisualTemplate>();
            // The getter needs splashCollectionAsset, its Splash and Splash.Asset to be non-null.
            // The image's ParentAssetStack is built from this asset's stack, a dot, and its Type:
            // stack "page.body" with type "splashCollection" gives "page.body.splashCollection".
            splashCollectionAsset.Splash.Asset.ParentAssetStack = splashCollectionAsset.ParentAssetStack+ "." + splashCollectionAsset.Type;
          // The splash image is always requested as an ImageTemplate, whatever its own kind.
          IAssetVisualTemplate splashImage = AssetVMSelectorFactory.GetAssetVM(AssetTemplateTypes.ImageTemplate, splashCollectionAsset.Splash.Asset, DataManager, NavigationManager, null, null, true, 0);
            splashItem.Add(splashImage);
            return splashItem;
        }
        public ObservableCollection<IAssetVisualTemplate> CollectionItems
        {
            get
            {
                return myCollectionItems;
            }
            set
            {

                // No change notification is raised here, so a replacement collection reaches a
                // view only if it is assigned before the view binds.
                myCollectionItems = value;

            }
        }

        public AssetTemplateTypes Type
        {
            get
            {
                return AssetTemplateTypes.collectionOfFic;
            }
        }
        #endregion




    }
}
