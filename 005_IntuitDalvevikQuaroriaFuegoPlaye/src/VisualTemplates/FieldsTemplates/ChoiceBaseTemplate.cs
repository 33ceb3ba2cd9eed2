/*
 * Builds the list of selectable items for a choice field from its asset's choices and stored data,
 * and writes the picked item back through the data manager. The Items getter rebuilds the list
 * only while no item is selected, marking as selected any item whose stored value matches.
 * Assigning SelectedItem runs SetChoiceItem, which stores the value, resets sibling bindings for
 * exclusive choices, and publishes rerender and applicability events. Once a selection exists,
 * Items returns the cached myItems list instead of rebuilding it.
 */
using System;
using System.Collections.ObjectModel;

using Quaroria = Intuit.Dalvevik.Quaroria;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;

using FModel = Intuit.Dalvevik.Quaroria.Fuego.Player.Model;
using FTemplates = Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public class ChoiceBaseTemplate : FieldTemplateBaseVM
    {
        /// <summary>
        /// Label of the placeholder item that heads the list in compact mode.
        /// </summary>
        private const string defaultSelectionText = "Select...";
        ObservableCollection<ChoiceItem> myItems;
        ChoiceItem mySelectedItem;

        public IChoiceAsset ChoiceAsset { get; set; }

        public ChoiceBaseTemplate(IChoiceAsset choiceAsset, IDataManager dataManager, INavigationManager navManager, IGroupInfo groupinfo = null)
            : base(choiceAsset, dataManager, navManager, ((IModifiers)choiceAsset).Modifiers, groupinfo)
        {
            ChoiceAsset = choiceAsset;
        }

        public ObservableCollection<ChoiceItem> Items
        {
            get
            {
                return setItems();
            }
        }

        private ObservableCollection<ChoiceItem> setItems()
        {
            // Once something is selected, the cached list is returned so the selection is not
            // recomputed; with no asset this is myItems, which is null until a build has run.
            if (ChoiceAsset == null || SelectedItem != null)
                return myItems;

            bool IsCompact = false;
            // Compact mode depends only on the first modifier's value being exactly "compact"; any
            // later modifiers are not checked.
            if (((IModifiers)ChoiceAsset).Modifiers != null && ((IModifiers)ChoiceAsset).Modifiers.Count > 0 && ((IModifiers)ChoiceAsset).Modifiers[0].Value != null && ((IModifiers)ChoiceAsset).Modifiers[0].Value == "compact")
                IsCompact = true;

            string choiceAnswer = string.Empty;
            ObservableCollection<ChoiceItem> returnVal = new ObservableCollection<ChoiceItem>();
            FModel.Label choiceLabel = new FModel.Label { Asset = new FModel.TextAsset { Value = defaultSelectionText, Type = "text" } };
            FModel.Choice choice = new FModel.Choice { Label = choiceLabel };
            // The placeholder is always built but only added to the list in compact mode, where it
            // also serves as the fallback selection.
            ChoiceItem defaultItem = new ChoiceItem(choice, null, null, null, null);
            if (IsCompact)
                returnVal.Add(defaultItem);

            AssetTemplateTypes type;
            // The type is lowercased before parsing, so "Choice" matches the choice member; an
            // unparsable type leaves the list empty apart from any placeholder.
            if (ChoiceAsset != null && DataManager != null && Enum.TryParse<AssetTemplateTypes>(ChoiceAsset.Type.ToLower(), out type) && ChoiceAsset.Choices != null)
            {
                foreach (IChoice choiceItem in ChoiceAsset.Choices)
                {
                    ChoiceItem ci = null;
                    if (type == AssetTemplateTypes.choice)
                    {
                        // A plain choice reads one shared binding; each item whose value equals it
                        // is selected, so with duplicate values the last match becomes
                        // SelectedItem.
                        choiceAnswer = DataManager.GetDataValue(ChoiceAsset.Binding);
                        ci = new ChoiceItem(choiceItem, ChoiceAsset.Binding, DataManager, NavigationManager, GroupInfo) { IsSelected = (choiceItem.Value == choiceAnswer) };

                        if (choiceItem.Value == choiceAnswer)
                            this.SelectedItem = ci;
                    }
                    else if (type == AssetTemplateTypes.exclusivechoice)
                    {
                        // Each exclusive item has its own binding; a stored "True" or "false"
                        // parses straight into the selected flag, otherwise the stored text is
                        // compared with the item's value.
                        choiceAnswer = DataManager.GetDataValue(choiceItem.Binding);

                        bool isSelected = false;
                        if (bool.TryParse(choiceAnswer, out isSelected))
                        {
                            ci = new ChoiceItem(choiceItem, "ExclusiveGroup", DataManager, NavigationManager, GroupInfo) { IsSelected = isSelected };

                            if (isSelected)
                                this.SelectedItem = ci;

                        }
                        else
                        {
                            ci = new ChoiceItem(choiceItem, "ExclusiveGroup", DataManager, NavigationManager, GroupInfo) { IsSelected = (choiceItem.Value == choiceAnswer) };

                            if (choiceItem.Value == choiceAnswer)
                                this.SelectedItem = ci;
                        }
                    }
                    returnVal.Add(ci);
                }
            }
            // The list is cached before the placeholder fallback below, so later Items calls
            // return this same list.
            myItems = returnVal;

            if (SelectedItem == null)
            {
                // Only in compact mode with no match does the placeholder become the selection,
                // which runs SetChoiceItem on it.
                if (IsCompact)
                    SelectedItem = defaultItem;
            }
            return returnVal;
        }

        public ChoiceItem SelectedItem
        {
            get
            {
                return mySelectedItem;
            }
            set
            {
                // Null is ignored: the previous selection stays and no change notification is
                // raised.
                if (value == null)
                    return;

                mySelectedItem = value;
                // The data write and event publishing happen before PropertyChanged is raised.
                SetChoiceItem(mySelectedItem);
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Update form value.  Also rerender other elements.
        /// </summary>
        public void SetChoiceItem(ChoiceItem selectedChoice)
        {
            mySelectedItem = selectedChoice;
            if (selectedChoice != null && !string.IsNullOrEmpty(selectedChoice.GroupName))
            {
                // Starting with Status false means no applicability event fires unless a write
                // actually succeeds.
                SetDataValueResult setResult = new SetDataValueResult { Content = string.Empty, Status = false };
                if (selectedChoice.GroupName.ToLower() == "exclusivegroup")
                {
                    string value = selectedChoice.Value;
                    // An exclusive item with no value acts as a flag, so its binding is set to
                    // "true".
                    if (string.IsNullOrEmpty(value))
                        value = "true";
                    setResult = DataManager.SetDataValue(selectedChoice.Binding, value);
                    // Every other choice is reset, skipping the one whose binding equals the
                    // selected item's.
                    UnsetAllOthers(selectedChoice.Binding);
                }
                else
                    setResult = DataManager.SetDataValue(selectedChoice.GroupName, selectedChoice.Value);


                // The rerender event is published whether or not the write succeeded.
                EventBroadcaster.Instance.Publish(FTemplates.BroadcasterConstants.RerenderChoiceText, this, new EventArgs());
                if (setResult.Status)
                {
                    EventBroadcaster.Instance.Publish(FTemplates.BroadcasterConstants.Applicability, this, new ApplicabilityEventArgs() { ApplicableItems = JSONHelper.GetApplicableItems(ref setResult) });
                    ErrorMessage = string.Empty;
                }
            }
            else
            {
                // With no selection or group name, an empty binding is passed, so every choice
                // whose binding is non-null and non-empty is reset.
                UnsetAllOthers(string.Empty);
            }
        }

        private void UnsetAllOthers(string binding)
        {
            if (ChoiceAsset == null || ChoiceAsset.Choices == null)
                return;

            foreach (IChoice choiceItem in ChoiceAsset.Choices)
            {
                if (choiceItem != null && choiceItem.Binding != null && choiceItem.Binding != binding)
                {
                    string value = choiceItem.Value;
                    // Flag choices get "false" and valued ones get null; for example, a value of
                    // "" becomes "false" and a value of "A" becomes null.
                    value = (string.IsNullOrEmpty(value)) ? "false" : null;
                    SetDataValueResult setResult = DataManager.SetDataValue(choiceItem.Binding, value);
                    // The first failed write ends the loop, leaving later choices unreset and
                    // publishing no further events.
                    if (!setResult.Status)
                        return;
                    EventBroadcaster.Instance.Publish(FTemplates.BroadcasterConstants.Applicability, this, new ApplicabilityEventArgs() { ApplicableItems = JSONHelper.GetApplicableItems(ref setResult) });
                }
            }
        }
    }
}
