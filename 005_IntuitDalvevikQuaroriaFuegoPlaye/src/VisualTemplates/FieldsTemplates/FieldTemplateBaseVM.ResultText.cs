/*
 * Builds the result-text view model of a field template by deserializing the field asset's
 * result-text JSON, matching its "type" to an AssetTemplateTypes value and creating one view model
 * through AssetVMSelectorFactory. AdditionalInfoItems calls SetAdditionalInfo again on every read.
 */
using System;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;



namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class FieldTemplateBaseVM : ViewModelBase
    {
        #region Methods

        ObservableCollection<IAssetVisualTemplate> ConstructResultText()
        {
            ObservableCollection<IAssetVisualTemplate> list = new ObservableCollection<IAssetVisualTemplate>();

            if (fieldAsset != null && fieldAsset.ResultText != null && fieldAsset.ResultText.Asset != null)

            {
				// Get the serializer
				var serializer = Ioc.Resolve<IJsonSerializer>();

				// Deserialize the Json of the result text
				dynamic validationResult = serializer.DeserializeInto(null, fieldAsset.ResultText.Asset.ToString());

				if (validationResult != null && validationResult["type"] != null)
				{

					AssetTemplateTypes templateType;

					// The type text is lowercased before the case-sensitive parse, so it matches
					// only enum members whose names are lowercase; an unknown type adds nothing.
					if (Enum.TryParse(validationResult["type"].ToString().ToLower(), out templateType))
					{
						// Records the asset's path, e.g. stack "page" and type "input" give
						// "page.input.resulttext".
						validationResult["ParentAssetStack"] = fieldAsset.ParentAssetStack + "." + fieldAsset.Type + ".resulttext";

						var vm = AssetVMSelectorFactory.GetAssetVM(templateType, validationResult, DataManager, NavigationManager, GroupInfo);

						list.Add(vm);
					}
				}
			}
            // Holds at most one item, and is empty rather than null when any check fails.
            return list;
        }
        #endregion

        #region Properties

        public ObservableCollection<IAssetVisualTemplate> AdditionalInfoItems
        {
            get { return SetAdditionalInfo(); }
        }

        #endregion
    }
}
