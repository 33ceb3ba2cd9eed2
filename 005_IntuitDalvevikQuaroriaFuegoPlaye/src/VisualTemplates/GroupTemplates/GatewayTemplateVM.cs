/*
 * View model for a gateway group screen. It builds asset view models for the group's covered
 * topics and covered forms from JSON assets in GroupInfo, exposes the group's actions, and turns
 * an action command into a stored answer plus a navigation call. Both item properties rebuild
 * their collection on every read, using an IJsonSerializer resolved from Ioc and
 * AssetVMSelectorFactory for each asset whose type parses. Actions are deserialized once and
 * cached, and ExecuteAction reads their Binding before a yes or no answer is stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates;
using System.Windows.Input;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.GroupTemplates
{

    public class GatewayTemplateVM : GroupVM, IGroupVisualTemplate
    {
        
        public GatewayTemplateVM(INavigationManager navigationManager, IDataManager dataManager, IGroupInfo groupInfo) : base(groupInfo, navigationManager, dataManager)
        {
        }

        /// <summary>
        /// Always reports Gateway, which selects this template kind for the group.
        /// </summary>
        public GroupTemplateTypes Type
        {
            get { return GroupTemplateTypes.Gateway; }
        }
        
        /// <summary>
        /// Each read calls the builder again, so a bound view gets a new collection every time, and
        /// edits made to a returned collection are not kept.
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> CoveredTopicItems
        {
            get { return SetCoveredTopicItems(); }
        }

        private ObservableCollection<IAssetVisualTemplate> SetCoveredTopicItems()
        {
            var jsonSerializer = Ioc.Resolve<IJsonSerializer>();
            var items = new ObservableCollection<IAssetVisualTemplate>();

            // The label is optional and is added before any topic, so it leads the list even when
            // there are no topics.
            if (GroupInfo.CoveredTopics.Label != null && GroupInfo.CoveredTopics.Label.Asset != null)
            {
                var assetTemplateType = AssetTemplateTypes.Text;
                dynamic topicLabel = jsonSerializer.DeserializeInto(null, GroupInfo.CoveredTopics.Label.Asset.ToString());
                if (topicLabel != null && topicLabel["type"] != null)
                {
                    // An asset whose type string does not parse to AssetTemplateTypes is skipped
                    // and adds no item.
                    if (Enum.TryParse(topicLabel["type"].ToString().ToLower(), out assetTemplateType))
                    {
                        var attributeValuePreview = AssetVMSelectorFactory.GetAssetVM(assetTemplateType, topicLabel, DataManager, NavigationManager, GroupInfo);
                        items.Add(attributeValuePreview);
                    }
                }
            }

            if (GroupInfo.CoveredTopics.Topics.Count > 0)
            {
                foreach (ITopic topic in GroupInfo.CoveredTopics.Topics)
                {
                    dynamic asset = jsonSerializer.DeserializeInto(null, topic.Asset.ToString());
                    if (asset != null && asset["type"] != null)
                    {
                        var type = AssetTemplateTypes.Text;
                        // Topics use a prefixed type, so a topic of type "Text" is looked up as
                        // "bulletedtext". The label above uses the plain type.
                        if (Enum.TryParse("bulleted" + asset["type"].ToString().ToLower(), out type))
                        {
                            var attributeValuePreview = AssetVMSelectorFactory.GetAssetVM(type, asset, DataManager, NavigationManager, GroupInfo);
                            items.Add(attributeValuePreview);
                        }
                    }
                }
            }

            return items;
        }

        public ObservableCollection<IAssetVisualTemplate> CoveredFormItems
        {
            get
            {

                return SetCoveredFormItems();
            }
        }

        private ObservableCollection<IAssetVisualTemplate> SetCoveredFormItems()
        {
            var jsonSerializer = Ioc.Resolve<IJsonSerializer>();
            var items = new ObservableCollection<IAssetVisualTemplate>();

            // The forms label is added only when at least one form exists, unlike the topics
            // label, which does not depend on the topic count.
            if (GroupInfo.CoveredForms.Forms.Count > 0)
            {
                if (GroupInfo.CoveredForms.Label != null && GroupInfo.CoveredForms.Label.Asset != null)
                {
                    var assetTemplateType = AssetTemplateTypes.Text;
                    dynamic formLabel = jsonSerializer.DeserializeInto(null, GroupInfo.CoveredForms.Label.Asset.ToString());
                    if (formLabel != null && formLabel["type"] != null)
                    {
                        if (Enum.TryParse(formLabel["type"].ToString().ToLower(), out assetTemplateType))
                        {
                            var attributeValuePreview = AssetVMSelectorFactory.GetAssetVM(assetTemplateType, formLabel, DataManager, NavigationManager, GroupInfo);
                            items.Add(attributeValuePreview);
                        }
                    }
                }

                // Holds the most recently added separator, so the trailing one can be removed
                // after the loop.
                TextAssetTemplateVM lastSeparator = null;
                foreach (IForm form in GroupInfo.CoveredForms.Forms)
                {
                    dynamic asset = jsonSerializer.DeserializeInto(null, form.Asset.ToString());
                    if (asset != null && asset["type"] != null)
                    {
                        var type = AssetTemplateTypes.Text;
                        if (Enum.TryParse(asset["type"].ToString().ToLower(), out type))
                        {
                            var attributeValuePreview = AssetVMSelectorFactory.GetAssetVM(type, asset, DataManager, NavigationManager, GroupInfo);
                            items.Add(attributeValuePreview);
                            // Each parsed form is followed by its own separator instance. For
                            // forms A, B and C the list becomes A ", " B ", " C ", " before the
                            // trailing separator is removed.
                            var separator = new TextAssetTemplateVM(new TextAsset() { Value = ", ", Type = "text" }, NavigationManager, DataManager, GroupInfo);
                            items.Add(separator);
                            lastSeparator = separator;
                        }
                    }
                }

                // Drops the trailing ", " separator added after the last form, so separators only
                // sit between forms. If no form parses to a known type, no separator was added and
                // nothing is removed.
                if (lastSeparator != null)
                {
                    items.Remove(lastSeparator);
                }
            }

            return items;
        }

        /// <summary>
        /// Filled on the first ActionList read and reused afterwards. It is not refreshed if
        /// GroupInfo.Actions changes later.
        /// </summary>
        private IGatewayActions _actions;

        public IGatewayActions ActionList
        {
            get { return SetActionItems(); }
        }

        private IGatewayActions SetActionItems()
        {
            if (_actions == null)
            {
                var jsonSerializer = Ioc.Resolve<IJsonSerializer>();
                // The serializer is given the IGatewayActions type here, unlike the asset calls,
                // which pass null and are indexed dynamically.
                dynamic actions = jsonSerializer.DeserializeInto(typeof(IGatewayActions), GroupInfo.Actions.ToString());
                _actions = actions;
             
            }
            return _actions;
        }
        
        private RelayCommand<string> myActionCommand;
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    // Created lazily, then the same instance is returned on every read, so
                    // bindings see one stable command.
                    myActionCommand = new RelayCommand<string>(o => { ExecuteAction(o); });
                }

                return myActionCommand;
            }
        }

        protected virtual void ExecuteAction(string param)
        {
            // With no navigation manager or an empty parameter, nothing is stored and no
            // navigation happens.
            if (NavigationManager != null && !string.IsNullOrEmpty(param))
            {
               // The match ignores case, so "YesAction" also matches. The unaltered param is what
               // gets stored and navigated.
               switch (param.ToLower())
               {
                   case "yesaction":
                   case "noaction": 
                       // The answer is written to the data path named by the actions' Binding.
                       // ActionList deserializes the actions here if no earlier read has done so.
                       DataManager.SetDataValue(ActionList.Binding, param);
                       break;

               }
               // Every non-empty action navigates. For yes or no, the value is stored first, so it
               // is already set when navigation runs.
               NavigationManager.NavigateAction(param);
            }
        }
        

    }
  }
