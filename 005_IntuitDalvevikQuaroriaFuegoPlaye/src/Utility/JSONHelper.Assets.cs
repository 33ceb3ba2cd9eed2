/*
 * Builds a collection holding at most one visual template from a dynamic asset description, by
 * parsing its "type" value into an AssetTemplateTypes member and passing it to
 * AssetVMSelectorFactory.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public partial class JSONHelper
    {
        public static ObservableCollection<IAssetVisualTemplate> GetAssets(dynamic asset, IDataManager DataManager, INavigationManager NavigationManager, IGroupInfo GroupInfo)
        {
            AssetTemplateTypes assetType = AssetTemplateTypes.GenericAsset;
            // The caller always gets a collection, never null; it stays empty when the asset or
            // its type is missing, parsing fails, or the factory result is not a template.
            ObservableCollection<IAssetVisualTemplate> assets = new ObservableCollection<IAssetVisualTemplate>();
            if (asset != null && asset["type"] != null)
            {
                dynamic type = asset["type"];
                if (type != null)
                {
                    // Enum.TryParse here is case-sensitive, so after lowercasing only
                    // all-lowercase member names or numeric strings can match.
                    if (Enum.TryParse(type.ToString().ToLower(), out assetType))
                    {
                        Object obj = AssetVMSelectorFactory.GetAssetVM(assetType, asset, DataManager, NavigationManager, GroupInfo);

                        // Any factory result that is not an IAssetVisualTemplate becomes null and
                        // is dropped without logging.
                        IAssetVisualTemplate assetVisualTemplate = obj as IAssetVisualTemplate;
                        if (assetVisualTemplate != null)
                            assets.Add(assetVisualTemplate);
                    }
                    else
                    {
                        Logger.Instance().Error("JSONHelper->GetAssets() - Not Able to Parse Enum for the field painter for " + type);
                    }
                }
            }
            return assets;
        }          
    }
}
