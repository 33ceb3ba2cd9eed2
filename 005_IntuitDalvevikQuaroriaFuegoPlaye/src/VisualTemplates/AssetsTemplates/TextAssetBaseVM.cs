/*
 * Base view model for text assets, holding a WPF Inline collection that TextInlineHelper fills. On
 * construction it subscribes to two EventBroadcaster events. On a UI-update event it builds a
 * one-field text JSON from the updated text, deserializes it into an ITextAsset, and swaps in a
 * freshly filled Inlines collection. That rebuild reuses the group info recorded by the last
 * FillInlines call, so subclasses should call FillInlines for both the first content and later
 * updates. A dispose broadcast removes both subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;

using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    public class TextAssetBaseVM : AssetTemplateBaseVM
    {
        #region Private fields

        private IGroupInfo myGroupInfo;
        private ObservableCollection<Inline> myInlines;
        private VerticalAlignment myBulletAlignment;
        private VerticalAlignment _verticalAlignment = VerticalAlignment.Center;

        #endregion
        #region constructor

        public TextAssetBaseVM(IDataManager dataManager, INavigationManager navManager, IApplicabilityAsset asset)
            : base(dataManager, navManager, asset)
        {
            // Inlines starts empty, so views bind to a non-null collection even if FillInlines is
            // never called.
            Inlines = new ObservableCollection<Inline>();
            // Each instance stays subscribed until a DisposeAndUnsubscribe broadcast arrives.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.UiUpdate, UpdateInlines);
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);
        }

        public void FillInlines(ITextAsset asset, IGroupInfo groupInfo)
        {
            myGroupInfo = groupInfo;
            // The existing collection is handed to the helper rather than replaced, so no Inlines
            // property notification fires here.
            TextInlineHelper.FillInline(Inlines, asset, DataManager, NavigationManager, groupInfo);
        }

        #endregion
        #region Property

        public ObservableCollection<Inline> Inlines
        {
            get
            {
                return myInlines;
            }
            set
            {

                myInlines = value;
                OnPropertyChanged("Inlines");
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get
            {
                return _verticalAlignment;
            }
            set
            {

                _verticalAlignment = value;
                OnPropertyChanged("VerticalAlignment");
            }
        }

        public VerticalAlignment BulletAlignment
        {
            get
            {
                return myBulletAlignment;
            }
            set
            {

                myBulletAlignment = value;
                OnPropertyChanged("BulletAlignment");
            }
        }

        #endregion

        #region EventHandler

        private void UpdateInlines(object sender, EventArgs arg)
        {
            string textToUpdate = ViewModelHelper.GetUpdatedText(ID, arg);

            // Null or empty text returns early and keeps the current inlines, so an update can
            // never clear the text to empty.
            if (string.IsNullOrEmpty(textToUpdate))
            {
                return;
            }
            // Backslashes and quotes in the text are escaped before it is placed into the JSON.
            string escapedText = textToUpdate.Replace("\\", "\\\\").Replace("\"", "\\\"");
            // For example, the text He said "hi" becomes {"type":"text", "value":"He said
            // \"hi\""}.
            string newAsset = "{\"type\":\"text\", \"value\":\"" + escapedText + "\"}";

            ObservableCollection<Inline> newInline = new ObservableCollection<Inline>();
            var deserializer = Ioc.Resolve<IJsonSerializer>();
            // The serializer is resolved from the IoC container on every update event.
            ITextAsset updatedTextAsset = deserializer.DeserializeInto(typeof(ITextAsset), newAsset);


            // myGroupInfo comes from the last FillInlines call and is null if that was never
            // called.
            TextInlineHelper.FillInline(newInline, updatedTextAsset, DataManager, NavigationManager, myGroupInfo);


            // The whole collection is replaced through the setter, so OnPropertyChanged("Inlines")
            // makes bound views pick up the new content.
            this.Inlines = newInline;

        }

        private void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            // After both removals, this instance receives no more UI updates or dispose
            // broadcasts.
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.UiUpdate, UpdateInlines);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);
        }
        #endregion
    }
}
