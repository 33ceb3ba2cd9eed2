/*
 * Presents a collection asset to the player's visual templates, passing the asset and navigation
 * services to the shared collection base. It exposes a margin offset taken from the item's
 * position and picks the template type from the asset's flags and first modifier.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    public class CollectionAssetTemplateVM : CollectionAssetBaseTemplateVM, IAssetVisualTemplate
    {
        private readonly ICollectionAsset collectionAsset;
        private int myMarginModifier = 0;

      
        public CollectionAssetTemplateVM(ICollectionAsset collectionAssets, IDataManager dataManager, INavigationManager navManager, IGroupInfo groupInfo = null, bool isLastItem = true, int itemNumber = 0)
            : base(collectionAssets, dataManager, navManager, collectionAssets, groupInfo, isLastItem, itemNumber)
        {
            collectionAsset = collectionAssets;
            // The margin offset starts equal to the item's position, so an item built with
            // itemNumber 2 gets a MarginModifier of 2.
            MarginModifier = itemNumber;
        }

        public int MarginModifier
        {
            get
            {
                return this.myMarginModifier;
            }

            set
            {
                this.myMarginModifier = value;
                // The notified name must match the property name, or bound views will not refresh.
                this.OnPropertyChanged("MarginModifier");
            }
        }

        public AssetTemplateTypes Type
        {
            get
            {               
               // The bulleted flag is checked first, so a bulleted asset gets bullets whatever its
               // modifiers say.
               if(collectionAsset.Bulleted)
               {
                   return AssetTemplateTypes.Bullets;
               }
               else if (collectionAsset != null && collectionAsset.Modifiers != null && collectionAsset.Modifiers.Count > 0 && collectionAsset.Modifiers[0].Value.ToLower() == "visual" && collectionAsset.Modifiers[0].Type.ToLower() == "relational")
               {
                   // Only the first modifier is checked, and both strings are lowercased, so
                   // "Visual" and "RELATIONAL" also select CSS.
                   return AssetTemplateTypes.CSS;
               }

               // Any other asset, including one with no modifiers, falls back to this template.
               return AssetTemplateTypes.OrangeBox;
             
            }
        }
    }
}
