/*
 * Turns a source choice into a bindable item for a choice field. The constructor copies the
 * choice's data and sets the starting visibility from the data manager's applicability list. It
 * then subscribes to broadcaster events. Applicability broadcasts update Visibility. Rerender
 * broadcasts raise PropertyChanged for ChoiceInlineItems, whose getter rebuilds the label inlines
 * from the label asset (text, collection or composite) on every read. ChoiceDetailsItems is also
 * rebuilt on each read, and a dispose broadcast removes all three subscriptions.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using System.Collections.ObjectModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    /// <summary>
    /// Extends Choice with selection state, group name, plain label text and change-notified
    /// Visibility for data binding.
    /// </summary>
    public class ChoiceItem : Choice, INotifyPropertyChanged
    {
        /// <summary>
        /// These three services are passed on to TextInlineHelper and JSONHelper when inlines or
        /// detail templates are built; DataManager is also the source for GetVisibility.
        /// </summary>
        private IDataManager DataManager = null;
        private INavigationManager NavManager = null;
        private IGroupInfo GroupInfo = null;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSelected { get; set; }

        public string GroupName { get; set; }

        public string LabelText { get; set; }

        /// <summary>
        /// Starts as true, so the item is visible unless GetVisibility or a broadcast says
        /// otherwise.
        /// </summary>
        private bool myVisibility = true;

        public ChoiceItem(IChoice choice, string groupname, IDataManager dataManager, INavigationManager navManager, IGroupInfo groupInfo)
        {
            Label = choice.Label;
            ID = choice.ID;
            bool result;
            // Boolean-looking values are stored lowercase, e.g. "True" or "TRUE" becomes "true";
            // any other value is kept exactly as given.
            if (bool.TryParse(choice.Value, out result))
            {
                Value = choice.Value.ToLower();
            }
            else
            {
                Value = choice.Value;
            }

            AdditionalInfo = choice.AdditionalInfo;
            Applicability = choice.Applicability;
            IsSelected = false;
            Binding = choice.Binding;
            GroupName = groupname;
            DataManager = dataManager;
            NavManager = navManager;
            GroupInfo = groupInfo;
            ChoiceDetail = choice.ChoiceDetail;
            if (choice != null && choice.Label != null && choice.Label.Asset != null)
            {
                ITextAsset labelTextAsset = choice.Label.Asset as ITextAsset;
                // Takes the Value of a typed text asset; otherwise it reads the asset's "value"
                // key through its indexer.
                LabelText = labelTextAsset != null ? labelTextAsset.Value : choice.Label.Asset["value"];
            }
            Visibility = GetVisibility(ID);

            // Only choices with an Applicability expression listen for applicability broadcasts;
            // for the rest, Visibility changes only through the public setter.
            if (!string.IsNullOrEmpty(choice.Applicability))
            {
                EventBroadcaster.Instance.Subscribe(BroadcasterConstants.Applicability, this.HandleApplicability);
            }

            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.RerenderChoiceText, this.RerenderTheChoiceText);

            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, this.DisposeAndUnsbscribe);
        }

        /// <summary>
        /// Removes the same three handlers that the constructor may have added, including the
        /// handler for this dispose event itself.
        /// </summary>
        private void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.Applicability, this.HandleApplicability);

            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.RerenderChoiceText, this.RerenderTheChoiceText);

            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, this.DisposeAndUnsbscribe);
        }

        /// <summary>
        /// Raising the change for ChoiceInlineItems makes bindings read that getter again, and the
        /// getter rebuilds the inlines from the current label and data.
        /// </summary>
        private void RerenderTheChoiceText(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(@"ChoiceInlineItems"));
            }
        }

        /// <summary>
        /// Each read returns a newly built collection; nothing is cached between reads.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Inline> ChoiceInlineItems
        {
            get
            {
                return this.SetChoiceText();
            }
        }

        /// <summary>
        /// Dispatches on the label asset. A concrete TextAsset is filled directly. An asset whose
        /// "type" is "collection" is filled with separators between its entries, and any other
        /// asset is treated as composite and filled without them. With no label or asset, an empty
        /// collection is returned.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Inline> SetChoiceText()
        {
            IJsonSerializer jsonSerializer = (IJsonSerializer)Core.Fondation.Ioc.Resolve<IJsonSerializer>();
            System.Collections.ObjectModel.ObservableCollection<Inline> items = new System.Collections.ObjectModel.ObservableCollection<Inline>();
            if (Label != null && Label.Asset != null)
            {
                TextAsset textAsset = Label.Asset as TextAsset;
                if (textAsset != null)
                {
                    TextInlineHelper.FillInline(items, textAsset, this.DataManager, this.NavManager, this.GroupInfo);
                    return items;
                }
                else if (Label != null && Label.Asset != null && Label.Asset["type"] != null && Label.Asset["type"].ToString() == "collection")
                {
                    // The asset is round-tripped through its JSON text (ToString) to obtain the
                    // typed collection view.
                    ICollectionAsset CollectionAsset = jsonSerializer.DeserializeInto(typeof(ICollectionAsset), Label.Asset.ToString());
                    this.FillInlinesBasedOnAssetType(items, CollectionAsset.Values, true);
                }
                else
                {
                    ICompositeAsset compositeAsset = jsonSerializer.DeserializeInto(typeof(ICompositeAsset), Label.Asset.ToString());
                    this.FillInlinesBasedOnAssetType(items, compositeAsset.Values, false);
                }
            }

            return items;
        }

        /// <summary>
        /// Values is parsed as untyped JSON, and each child's "asset" becomes a text asset. Entries
        /// whose Id resolves to hidden through GetVisibility are skipped. When Values is null, the
        /// whole label asset is rendered as one text asset instead.
        /// </summary>
        private void FillInlinesBasedOnAssetType(ObservableCollection<Inline> items, dynamic Values, bool IsCollection)
        {
            if (Values != null)
            {
                IJsonSerializer jsonSerializer = Core.Fondation.Ioc.Resolve<IJsonSerializer>();
                dynamic Value = jsonSerializer.DeserializeInto(null, Values.ToString());
                if (Value != null)
                {
                    bool firstInline = true;
                    foreach (var val in Value.Children())
                    {
                        var asset = val["asset"];
                        ITextAsset textAsset = jsonSerializer.DeserializeInto(typeof(ITextAsset), asset.ToString());
                        bool isVisible = true;
                        if (textAsset != null && !string.IsNullOrEmpty(textAsset.Id))
                        {
                            isVisible = this.GetVisibility(textAsset.Id);
                        }
                        if (isVisible)
                        {
                            // The separator goes before every visible entry that is not the first
                            // child. If child 1 is hidden and child 2 is visible, child 2 still
                            // gets a separator, because firstInline is cleared below for hidden
                            // children too.
                            if (!firstInline)
                            {
                                if (IsCollection)
                                {
                                    // Together the line break, empty 6-point Span and second line
                                    // break form a short blank line between collection entries.
                                    items.Add(new LineBreak());
                                    items.Add(new Span()
                                    {
                                        FontSize = 6
                                    });
                                    items.Add(new LineBreak());
                                }
                            }
                            TextInlineHelper.FillInline(items, textAsset, this.DataManager, this.NavManager, this.GroupInfo);
                            if (!firstInline)
                            {
                                if (IsCollection)
                                {
                                    // The last inline added, if it is a Run, gets three leading
                                    // spaces, e.g. "Item" becomes "   Item". Only that final Run
                                    // is indented, not every Run of the entry.
                                    if (items != null && items.Count > 0)
                                    {
                                        var lastRun = items[items.Count - 1] as Run;
                                        if (lastRun != null)
                                        {
                                            lastRun.Text = lastRun.Text.PadLeft(lastRun.Text.Length + 3);
                                        }
                                    }
                                }
                            }
                        }
                        // This is cleared after every child, whether or not it was shown.
                        firstInline = false;
                    }
                }
            }
            else
            {
                // A null Values means there is no list, so the label asset itself is deserialized
                // as a single text asset.
                IJsonSerializer jsonSerializer = (IJsonSerializer)Core.Fondation.Ioc.Resolve<IJsonSerializer>();
                dynamic textAsset = jsonSerializer.DeserializeInto(typeof(ITextAsset), Label.Asset.ToString());
                if (textAsset != null)
                {
                    TextInlineHelper.FillInline(items, textAsset, DataManager, NavManager, GroupInfo);
                }
            }
        }

        public bool Visibility
        {
            get
            {
                return this.myVisibility;
            }
            // Raises PropertyChanged on every set, even when the value does not change.
            set
            {
                this.myVisibility = value;

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(@"Visibility"));
                }
            }
        }

        /// <summary>
        /// Scans the applicability entries for one whose Name equals ID, and the first match whose
        /// Value parses as a bool decides the result. For example, Name "x" with Value "False"
        /// gives false. A match with an unparsable value is skipped and the scan goes on. A null
        /// ID, a missing data manager, no entries or no usable match all give true.
        /// </summary>
        protected bool GetVisibility(string ID)
        {
            if (ID != null && DataManager != null)
            {
                var applicability = DataManager.GetApplicability();
                if (applicability != null)
                {
                    foreach (var merchantId in applicability)
                    {
                        if (merchantId.Name == ID)
                        {
                            bool b = true;
                            if (bool.TryParse(merchantId.Value.ToString(), out b))
                            {
                                return b;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handles applicability events: when the visibility of this choice can be determined
        /// from the event arguments, Visibility is set accordingly.
        /// </summary>
        /// <param name="sender">Any object that is sending this applicability event.</param>
        /// <param name="args">The event arguments carrying the applicability information.</param>
        private void HandleApplicability(object sender, EventArgs args)
        {
            bool? ApplicabilityCanBeDetermined = ViewModelHelper.GetVisibilityOnBrodcast(ID, args);
            // A null result means the broadcast does not settle this choice, so Visibility is left
            // as it was.
            if (ApplicabilityCanBeDetermined.HasValue)
            {
                Visibility = (bool)ApplicabilityCanBeDetermined;
            }
        }

        /// <summary>
        /// Rebuilt on every read through DetailedItems; there is no change notification for this
        /// property.
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> ChoiceDetailsItems
        {
            get
            {
                return this.DetailedItems();
            }
        }

        /// <summary>
        /// Helps filling the assets with the asset type that referred in the extension
        /// </summary>
        private ObservableCollection<IAssetVisualTemplate> DetailedItems()
        {
            ObservableCollection<IAssetVisualTemplate> items = new ObservableCollection<IAssetVisualTemplate>();
            if (ChoiceDetail != null)
            {
                dynamic Values = ChoiceDetail;
                if (Values != null)
                {
                    // Only the "asset" key of ChoiceDetail is used; if it is absent, the empty
                    // collection is returned.
                    Values = Values["asset"];

                    if (Values != null)
                    {
                        // JSONHelper's result replaces the empty collection made above.
                        items = JSONHelper.GetAssets(Values, this.DataManager, this.NavManager, this.GroupInfo);
                        return items;
                    }
                }
            }
            return items;
        }
    }
}
