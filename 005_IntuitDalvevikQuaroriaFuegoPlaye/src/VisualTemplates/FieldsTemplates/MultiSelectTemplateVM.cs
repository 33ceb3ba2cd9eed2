using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    /// <summary>
    /// Question used for Applying Multiple Select value to Data Binding
    /// </summary>
    public class MultiSelectTemplateVM : FieldTemplateBaseVM, IAssetVisualTemplate
    {
        /// <summary>
        /// Get or Set IsCalender
        /// </summary>
        public bool IsCalender { get; set; }

        /// <summary>
        /// Holds the MultiSelect Object
        /// </summary>
        private IMultiselectAsset multiSelectAsset;

        /// <summary>
        /// Holds the Group Information
        /// </summary>
        private IGroupInfo groupInfo;

        /// <summary>
        /// Initializes an instance of the MultiSelectTemplate VM.
        /// </summary>
        ///<param name="multiselectAsset">Asset Object.</param>
        ///<param name="navManager">Navigation Manager</param>
        ///<param name="dataManager">Data Manager</param>
        /// <param name="groupInfo">Group Information</param>
        public MultiSelectTemplateVM(IMultiselectAsset multiselectAsset, INavigationManager navManager, IDataManager dataManager, IGroupInfo groupInfo)
            : base(multiselectAsset, dataManager, navManager, multiselectAsset.Modifiers, groupInfo)
        {
            multiSelectAsset = multiselectAsset;
            this.groupInfo = groupInfo;
            setData();
            this.Select = new RelayCommand<string>(ExecuteSelection);
        }

        /// <summary>
        /// Set UI element value
        /// </summary>
        private void setData()
        {
            // Month mode needs exactly twelve choices with the first binding containing "January";
            // eleven or thirteen choices, or a different first binding, give the plain
            // multi-select template.
            IsCalender = multiSelectAsset.Choices != null && multiSelectAsset.Choices.Count == 12 &&
                         multiSelectAsset.Choices[0].Binding.Contains("January");

            var multiSelectItems = new ObservableCollection<MultiSelectChoicesItem>();
            // With no choices, MultiSelectChoices stays unset and UpdateBindingsValues and
            // SetSelection would then loop over a null collection.
            if (multiSelectAsset.Choices == null)
            {
                return;
            }
            foreach (var value in multiSelectAsset.Choices)
            {
                MultiSelectChoicesItem item = null;

                // Each choice is read from its own binding, so selection state comes from stored
                // data rather than from the asset.
                var bindingValue = DataManager.GetDataValue(value.Binding);

                bool checkedValue;
                // A stored "true" or "false" decides the tick directly; any other text counts as
                // ticked only when it equals the choice's Value, ignoring letter case, since the
                // value is stored lower-cased.
                if (Boolean.TryParse(bindingValue, out checkedValue))
                {
                    item = new MultiSelectChoicesItem(value, this.NavigationManager, this.DataManager, this.GroupInfo, IsCalender) { IsSelected = checkedValue };
                }
                else
                {
                    item = new MultiSelectChoicesItem(value, this.NavigationManager, this.DataManager, this.GroupInfo, IsCalender) { IsSelected = string.Equals(value.Value, bindingValue, StringComparison.OrdinalIgnoreCase) };
                }

                multiSelectItems.Add(item);
            }
            this.MultiSelectChoices = multiSelectItems;
        }

        /// <summary>
        /// Gets or sets the list of choice items.
        /// </summary>
        public ObservableCollection<MultiSelectChoicesItem> MultiSelectChoices { get; set; }

        /// <summary>
        /// Gets the Question Value
        /// </summary>
        public string NavigationQuestion
        {
            get
            {
                // Each link is checked because the label, its asset or its "value" entry may be
                // absent; in that case the question shows as an empty string.
                if (multiSelectAsset != null && multiSelectAsset.Label != null && multiSelectAsset.Label.Asset != null && multiSelectAsset.Label.Asset["value"] != null)
                {
                    return multiSelectAsset.Label.Asset["value"].ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Holds the RelayCommand of MultiSelect Object.
        /// </summary>
        private RelayCommand<MultiSelectChoicesItem> myActionCommand;

        /// <summary>
        /// Gets the <see cref="ICommand" /> that updates the bindings for a selected choice.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (this.myActionCommand == null)
                {
                    // The command is created on first access and then reused, so bindings always
                    // get the same instance.
                    this.myActionCommand = new RelayCommand<MultiSelectChoicesItem>(
                        o => this.ExecuteAction(o));
                }

                return this.myActionCommand;
            }
        }

        /// <summary>
        /// Update Bindings based on Selected MultiSelectChoiceItem
        /// </summary>
        /// <param name="selectedItem">MultiSelectChoiceItem</param>
        private void ExecuteAction(MultiSelectChoicesItem selectedItem)
        {
            if (selectedItem != null)
            {
                // Whatever item was passed in, every choice's binding is written again, not only
                // the selected one.
                UpdateBindingsValues();
            }
        }

        private void UpdateBindingsValues()
        {
            if (this.DataManager != null)
            {
                foreach (MultiSelectChoicesItem item in this.MultiSelectChoices)
                {
                    if (item != null)
                    {
                        // A failed default keeps the applicability event from being published when
                        // nothing was written.
                        SetDataValueResult setResult = new SetDataValueResult { Content = string.Empty, Status = false };

                        // A choice with a Value writes that value, lower-cased, when ticked and
                        // null when not, so the binding is cleared rather than set to false.
                        if(item.Value != null)
                        {
                            if (item.IsSelected)
                            {
                                setResult = this.DataManager.SetDataValue(item.Binding, item.Value.ToString().ToLower());
                            }
                            else
                            {
                                setResult = this.DataManager.SetDataValue(item.Binding, null);
                            }
                        }
                        else
                        {
                            // A choice without a Value stores "true" or "false" in lower case,
                            // which the TryParse read in setData accepts again.
                            setResult = this.DataManager.SetDataValue(item.Binding, item.IsSelected.ToString().ToLower());
                        }

                        // The applicable items are announced once for every successful write, so
                        // one call can publish several events.
                        if (setResult.Status)
                        {
                            Dictionary<string, bool> list = JSONHelper.GetApplicableItems(ref setResult);
                            EventBroadcaster.Instance.Publish(BroadcasterConstants.Applicability, this, new ApplicabilityEventArgs() { ApplicableItems = list });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This property is used when selecting 'Select All'.
        /// </summary>
        public ICommand Select { get;  set; }

        /// <summary>
        /// This method selects/unselects everything on the screen.
        /// </summary>
        /// <param name="status">'True' when select is present and 'False' when select isn't there.</param>
        private void SetSelection(bool status)
        {
                // Every choice is written again after each single item changes, so with n choices
                // this makes n × n writes, for example 144 for the twelve months.
                foreach (MultiSelectChoicesItem item in this.MultiSelectChoices)
                {
                    item.IsSelected = status;
                    UpdateBindingsValues();
                }
        }

        /// <summary>
        /// Parses the status and sets it accordingly.
        /// </summary>
        /// <param name="Selection">'True' for positive case and 'False' for negative case.</param>
        private void ExecuteSelection(string Selection)
        {
            // bool.Parse accepts only "True" or "False" in any letter case and throws on other
            // command parameters, including null.
            bool status = bool.Parse(Selection);
            this.SetSelection(status);
        }
        /// <summary>
        /// Gets the Type of the Template, Multiselect.
        /// </summary>
        public AssetTemplateTypes Type
        {
            get
            {
                // The template type follows the month detection made in setData, so changing
                // IsCalender afterwards changes the reported type.
                if(IsCalender)
                {
                    return AssetTemplateTypes.MONTHSELECTOR;
                }
                else
                {

                    return AssetTemplateTypes.MULTISELECT;
                }
            }
        }
    }
}
