/*
 * View model for a choice question, built on `ChoiceBaseTemplate`. The base class gets the asset,
 * data manager, navigation manager and optional group info. This class keeps its own reference to
 * the asset so it can derive the question text, the template type and required-field validation.
 * Reading `Type` has side effects: it updates the navigation manager's `IsNavQandAScreen` flag and
 * may broadcast an event. Selection goes through `ActionCommand`, which hands the chosen item to
 * the base class's `SetChoiceItem`.
 */
using System;
using System.Windows.Input;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public class ChoiceTemplateVM : ChoiceBaseTemplate, IAssetVisualTemplate, IRequiredFieldAsset
    {
        private RelayCommand<ChoiceItem> myActionCommand;
        private IChoiceAsset ChoiceAsset;

        public ChoiceTemplateVM(IChoiceAsset choiceAsset, INavigationManager navManager, IDataManager dataManager, IGroupInfo groupinfo = null)
            : base(choiceAsset, dataManager, navManager, groupinfo)
        {
            ChoiceAsset = choiceAsset;
        }

        /// <summary>
        /// Built lazily on first read; later reads return the same command instance, so bindings
        /// share one object.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                    myActionCommand = new RelayCommand<ChoiceItem>(o => ExecuteAction(o));
                return myActionCommand;
            }
        }

        void ExecuteAction(ChoiceItem choiceItem)
        {
            SetChoiceItem(choiceItem);
        }
       /// <summary>
        /// Gets the Navigation Question.
        /// </summary>
        public string NavigationQuestion
        {
           get
           {
              // If the asset, its label or the label's asset is null, the getter skips
              // deserializing and returns an empty string.
              if (ChoiceAsset != null && ChoiceAsset.Label != null && ChoiceAsset.Label.Asset != null)
              {
                 var ijsonSerializer = Ioc.Resolve<IJsonSerializer>();
                 // The label asset's string form is deserialized as an `ILabelAsset`, using the
                 // serializer resolved from the container on each read.
                 ILabelAsset labelAsset = ijsonSerializer.DeserializeInto(typeof(ILabelAsset), ChoiceAsset.Label.Asset.ToString());
                 if (labelAsset != null)
                 {
                    return labelAsset.Value;
                 }
              }
              return string.Empty;
           }
        }

        /// <summary>
        ///  Get the Asset Type.
        /// </summary>
        public AssetTemplateTypes Type
        {
           get
           {
                // Only the first choice is checked. If it has a non-empty `ActionBinding`, the
                // whole question is treated as navigation Q&A.
                if (ChoiceAsset != null && ChoiceAsset.Choices != null && ChoiceAsset.Choices.Count > 0 && !string.IsNullOrEmpty(ChoiceAsset.Choices[0].ActionBinding))
                {
                    NavigationManager.IsNavQandAScreen = true;
                    // This publishes on every read of `Type`, not just the first, so subscribers
                    // may get repeated notices.
                    EventBroadcaster.Instance.Publish(BroadcasterConstants.IsNavQAndA, this, new NavQandAEventArgs() { ChoiceAsset = ChoiceAsset });
                    return AssetTemplateTypes.NavQandA;
                }
              // The flag is cleared as well as set, so it always matches the last choice template
              // that was read.
              NavigationManager.IsNavQandAScreen = false;
              return AssetTemplateTypes.Choice;
           }
        }

        /// <summary>
        /// Check if required field missing
        /// </summary>
        public bool IsRequiredFieldMissing
        {
           get
           {
              // No asset means there is nothing to validate, so the field is never reported
              // missing.
              if (ChoiceAsset == null)
              {
                 return false;
              }
              var selectedItem = SelectedItem;
              // With no selection, an empty string is validated. For example, if a required
              // binding rejects the empty value, this returns true and shows the validator's
              // message.
              SetDataValueResult setDataValueResult = DataManager.ValidateDataVal(ChoiceAsset.Binding, selectedItem == null ? string.Empty : selectedItem.Value);
              if (!setDataValueResult.Status)
              {
                 // Reading this property can therefore change `ErrorMessage` as a side effect.
                 ErrorMessage = setDataValueResult.Content;
                 return true;
              }
              return false;
           }
        }
    }
}
