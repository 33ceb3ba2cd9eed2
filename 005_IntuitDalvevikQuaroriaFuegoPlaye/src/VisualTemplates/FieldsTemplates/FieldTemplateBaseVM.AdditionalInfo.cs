/*
 * Builds the visual templates for a field's additional-info content and exposes two bindable
 * properties of the field view model. SetAdditionalInfo deserializes the field asset's
 * AdditionalInfo.Asset with the IJsonSerializer resolved from Ioc and maps its "type" to an
 * AssetTemplateTypes value. It then passes the asset to AssetVMSelectorFactory together with this
 * view model's DataManager, NavigationManager and GroupInfo.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using System;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    /// <summary>
    /// View model base for all Field Templates.
    /// Based on IFieldAsset.
    /// 
    /// Declares common Ui properties for all fields:
    ///   Label
    ///   DisplayLabel
    ///   DisplayType
    ///   ValidationRequired
    ///   ReadOnlyEdit
    ///   ReadOnlyDisplay
    ///   HiddenEdit
    ///   HiddenDisplay
    ///       
    /// </summary>
    public partial class FieldTemplateBaseVM : ViewModelBase
    {
        private ObservableCollection<IAssetVisualTemplate> SetAdditionalInfo()
        {
            // With no field asset the result is null, but a missing asset, a missing type or an
            // unknown type gives an empty collection instead.
            if (fieldAsset == null) 
                return null;

            ObservableCollection<IAssetVisualTemplate> outputAdditionalInfoItems = new ObservableCollection<IAssetVisualTemplate>();
            
            if ((fieldAsset.AdditionalInfo != null) && (fieldAsset.AdditionalInfo.Asset != null))
            {
                var jsonSerializer = Ioc.Resolve<IJsonSerializer>();
                var asset = jsonSerializer.DeserializeInto(null, fieldAsset.AdditionalInfo.Asset.ToString());
                if ((asset != null) && (asset["type"] != null))
                {
                    AssetTemplateTypes assetType;
                    // The type is lowercased and TryParse here is case-sensitive, so only enum
                    // members whose names are lowercase can match.
                    if (Enum.TryParse(asset["type"].ToString().ToLower(), out assetType))
                    {
                        // Example: ParentAssetStack "root" and Type "input" give
                        // "root.input.additonalinfo".
                        asset["ParentAssetStack"] = fieldAsset.ParentAssetStack + "." + fieldAsset.Type + ".additonalinfo";

                        var avt = AssetVMSelectorFactory.GetAssetVM(assetType, asset,
                            DataManager, NavigationManager, GroupInfo);
                        outputAdditionalInfoItems.Add(avt);
                    }
                }
            }
            return outputAdditionalInfoItems;
        }

        public ObservableCollection<IAssetVisualTemplate> LabelTextItems
        {
            // The getter calls SetLabelText on every read and returns null when
            // LabelTextItemsVisibility is false.
            get { return LabelTextItemsVisibility ? SetLabelText(): null; }
            set
            {
                // The assigned value is ignored. The setter only raises the notification so that
                // bindings read the getter again.
                base.OnPropertyChanged("LabelTextItems");
            }
        }

        // message to display edit failures.
        public string ErrorMessage
        {
            get { return myErrorMessage; }
            set
            {
                myErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
    }
}
