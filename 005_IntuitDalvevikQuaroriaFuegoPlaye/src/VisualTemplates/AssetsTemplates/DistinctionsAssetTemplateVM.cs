/*
 * Builds the child visual templates for a distinction asset by handing it to
 * JSONHelper.GetListOfAssets, along with the data manager and the asset's separator. It exposes
 * them as DistinctionItems and always reports its template type as Distinction. All the work
 * happens once, in the constructor.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using System.Collections.ObjectModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    /// <summary>
    /// VM for  DistinctionsAssetTemplate
    /// </summary>
    public class DistinctionsAssetTemplateVM : ViewModelBase, IAssetVisualTemplate
    {
        #region Variables

        /// <summary>
        /// Distinction Items
        /// </summary>
        private ObservableCollection<IAssetVisualTemplate> myDistinctionItems = new ObservableCollection<IAssetVisualTemplate>();

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="assets"></param>
        /// <param name="dataManager"></param>
        public DistinctionsAssetTemplateVM(IDistinctionAsset assets, IDataManager dataManager)
            : base(dataManager, null)
        {
            // With a null asset no list is built, and DistinctionItems stays the empty collection
            // created with the field, so it is not null after construction.
            if (assets != null)
            {
                // The list returned here replaces the initial empty collection.
                this.DistinctionItems = JSONHelper.GetListOfAssets(assets, dataManager, null, null, null, assets.Separator, 0);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Distinction Items
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> DistinctionItems
        {
            get { return myDistinctionItems; }
            // Assigning swaps the whole collection reference instead of changing the existing one.
            set { myDistinctionItems = value; }
        }

        /// <summary>
        /// Type
        /// </summary>
        public AssetTemplateTypes Type
        {
            // The value is fixed and never depends on the asset passed in.
            get { return AssetTemplateTypes.Distinction; }
        }

        #endregion
    }
}
