/*
 * Exposes a separator asset's text to a view, reading it from the asset on every access, with a
 * fixed template type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    public class SeperatorAssetTemplateVM : ViewModelBase, IAssetVisualTemplate
    {
        #region Private fields
        private ISeparator separator;
        #endregion
        #region constructor

        public SeperatorAssetTemplateVM(ISeparator separator, IDataManager dataManager)
            : base(dataManager)
        {
            this.separator = separator;
        }
        #endregion
        #region Property

        public string SeparatorText
        {
            get
            {
                // Both separator and separator.Asset must be non-null when the view reads this,
                // because the constructor does not check them.
                return separator.Asset.Value;
            }
        }


        public AssetTemplateTypes Type
        {
            get
            {
                return AssetTemplateTypes.withSeperatorTemplate;
            }
        }
        #endregion




    }
}
