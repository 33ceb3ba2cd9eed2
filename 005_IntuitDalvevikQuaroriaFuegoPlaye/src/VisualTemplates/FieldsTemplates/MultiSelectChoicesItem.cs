/*
 * Wraps one multiselect choice for display. It copies the fields of a source choice and exposes
 * the label as WPF Inline elements, along with selection and visibility flags that raise
 * PropertyChanged. Visibility starts from the data manager's applicability list and is then
 * updated by applicability broadcasts. The item subscribes to those broadcasts only when the
 * choice has an applicability value. Every item also subscribes to the dispose broadcast, whose
 * handler removes both subscriptions. The inline label is rebuilt on each read of
 * MultiselectInlineItems by deserializing the label asset and handing its text assets to
 * TextInlineHelper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Documents;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    /// <summary>
    ///     The Multi select choices item.
    /// </summary>
    public class MultiSelectChoicesItem : IMultiselectChoice, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        ///     The my is selected.
        /// </summary>
        private bool myIsSelected;
        /// <summary>
        /// Read by GetVisibility for the initial applicability; while it is null the item stays
        /// visible.
        /// </summary>
        private IDataManager DataManager;
        /// <summary>
        /// Passed, with the data manager and group info, to TextInlineHelper.FillInline for every
        /// text asset of the label.
        /// </summary>
        private INavigationManager NavManager;
        private IGroupInfo groupInfo;
        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets a value indicating whether is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.myIsSelected;
            }

            set
            {
                // Notification is raised on every set, even when the value does not change.
                this.myIsSelected = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///     Gets or sets the binding.
        /// </summary>
        public string Binding { get; set; }

        /// <summary>
        ///     Gets or sets the label.
        /// </summary>
        public ILabel Label { get; set; }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        ///     Gets or sets the additional info.
        /// </summary>
        public List<IAdditionalInfo> AdditionalInfo { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether is exclusive.
        /// </summary>
        public bool? Exclusive { get; set; }

        /// <summary>
        ///     Gets or sets the applicability.
        /// </summary>
        public string Applicability { get; set; }
        /// <summary>
        /// Starts as true, so the item shows unless the applicability data says otherwise.
        /// </summary>
        private bool myVisibility = true;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSelectChoicesItem"/> class.
        /// </summary>
        /// <param name="choice">
        /// The choice.
        /// </param>
        /// <param name="NavManager"></param>
        /// <param name="DataManager"></param>
        public MultiSelectChoicesItem(IMultiselectChoice choice, INavigationManager NavManager, IDataManager DataManager, IGroupInfo groupInfo, bool CalenderItem=false)
        {
            this.DataManager = DataManager;
            this.NavManager = NavManager;
            Binding = choice.Binding;
            this.groupInfo = groupInfo;
            this.Id = choice.Id;
            this.AdditionalInfo = choice.AdditionalInfo;
            this.Applicability = choice.Applicability;
            this.Exclusive = choice.Exclusive;
            // Calendar items cut the label's "value" asset entry to at most three characters and
            // uppercase it, so "monday" becomes "MON" and "fr" becomes "FR". The change is written
            // into the source choice's label object, and that same object then becomes Label.
            if (CalenderItem && choice.Label != null && choice.Label.Asset != null && choice.Label.Asset["value"] != null)
            {
                var labelValue = choice.Label.Asset["value"];
                if (labelValue != null)
                {
                    if (labelValue.ToString().Length > 3)
                    {
                        choice.Label.Asset["value"] = labelValue.ToString().Substring(0, 3).ToUpper();
                    }
                    else
                    {
                        choice.Label.Asset["value"] = labelValue.ToString().ToUpper();
                    }
                }
            }

            Label = choice.Label;
            // The setter raises PropertyChanged, but nothing can have attached a handler yet
            // during construction.
            this.IsSelected = false;
            this.Value = choice.Value;



            // This must run after Id and DataManager are assigned, because GetVisibility reads
            // both.
            this.Visibility = GetVisibility(Id);
            if (!string.IsNullOrEmpty(choice.Applicability))
            {
                 
                // Only choices with a non-empty applicability value listen for applicability
                // broadcasts.
                EventBroadcaster.Instance.Subscribe(BroadcasterConstants.Applicability, HandleApplicability);

            }

            // Every item listens for the dispose broadcast, whether or not it subscribed to
            // applicability.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);
        }
        /// <summary>
        /// Removes both handlers. The applicability unsubscribe is called even when that
        /// subscription was never made.
        /// </summary>
        void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.Applicability, HandleApplicability);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);
        }

         

        #region Public Properties

        /// <summary>
        ///     Gets the multiselect inline items.
        /// </summary>
        public IEnumerable<Inline> MultiselectInlineItems
        {
            get
            {
                // Each read builds a new collection, so every binding evaluation gets fresh Inline
                // objects.
                return SetMultiselectText();
            }
        }

        #endregion
        private IEnumerable<Inline> SetMultiselectText()
        {
            var MultiselectInlineItems = new ObservableCollection<Inline>();
            if (Label != null && Label.Asset != null)
            {
                var serializer = Ioc.Resolve<IJsonSerializer>();
                // The label asset is first read as a composite asset to find out whether it holds
                // a list of values.
                ICompositeAsset modelBinding = serializer.DeserializeInto(typeof(ICompositeAsset), Label.Asset.ToString());
                // A composite label is deserialized without a target type. The "asset" entry of
                // each child is read as a text asset and appended in order. Otherwise, the whole
                // asset is treated as one text asset.
                if (modelBinding.Values != null)
                {
                    var values = serializer.DeserializeInto(null, modelBinding.Values.ToString());
                    if (values != null)
                    {
                        foreach (var item in values.Children())
                        {
                            var asset = item["asset"];
                            ITextAsset model = serializer.DeserializeInto(typeof(ITextAsset), asset.ToString());
                            TextInlineHelper.FillInline(MultiselectInlineItems, model, this.DataManager, this.NavManager, this.groupInfo);
                        }
                    }
                }
                else
                {
                    var model = serializer.DeserializeInto(typeof(ITextAsset), Label.Asset.ToString());
                    if (model != null)
                    {
                        TextInlineHelper.FillInline(MultiselectInlineItems, model, this.DataManager, this.NavManager, this.groupInfo);
                    }
                }
            }
            // The collection is empty when Label or its asset is null.
            return MultiselectInlineItems;
        }

        public bool Visibility
        {
            get { return this.myVisibility; }

            set
            {
                this.myVisibility = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Visibility"));
                }
            }
        }
        /// <summary>
        /// The Getvisibility.
        /// </summary>
        /// <param name="ID">
        /// The id.
        /// </param>
        /// <returns>
        /// Bool value.
        /// </returns>
        protected bool GetVisibility(string ID)
        {
            // Returns the first applicability entry whose Name equals ID and whose Value parses as
            // a bool. bool.TryParse accepts "true" or "false" in any case, so an entry with Value
            // "False" hides the item. An entry with Value "yes" is skipped and the search goes on.
            // The method falls back to true when ID or the data manager is null, when there is no
            // list, or when nothing matches.
            if (ID != null && this.DataManager != null)
            {
                var applicability = DataManager.GetApplicability();
                if (applicability != null)
                {
                    foreach (var value in applicability)
                    {
                        if (value.Name == ID)
                        {
                            bool booleanvalue;
                            if (bool.TryParse(value.Value.ToString(), out booleanvalue))
                            {
                                return booleanvalue;
                            }
                        }
                    }
                }
            }
            return true;
            }
        private void HandleApplicability(object sender, EventArgs args)
        {
            // The helper returns a nullable value; null means the broadcast does not apply to this
            // Id, and visibility is left unchanged.
            var value = ViewModelHelper.GetVisibilityOnBrodcast(Id, args);
            if (value.HasValue)
            {
                Visibility = value.Value;
            }
        }
        /// <summary>
        /// Raised by the IsSelected and Visibility setters for UI bindings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
