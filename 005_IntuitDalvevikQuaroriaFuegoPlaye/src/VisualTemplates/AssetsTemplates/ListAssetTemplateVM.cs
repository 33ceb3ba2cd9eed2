/*
 * Builds the view model for a list asset. The constructor converts the list's entries into visual
 * templates through JSONHelper.GetListOfAssets, and Type always reports ListTemplates. ListItems
 * starts as an empty collection and stays empty when the list asset is null.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Config;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    public class ListAssetTemplateVM : AssetTemplateBaseVM, IAssetVisualTemplate
    {
        #region constructor
        public ListAssetTemplateVM(IListAsset listAssets, IDataManager dataManager, INavigationManager navManager, IGroupInfo groupInfo = null)
            : base(dataManager, navManager, listAssets)
        {
            if (listAssets != null)
            {
                // The list asset is passed a second time, as the last argument, after the group
                // info.
                ListItems = JSONHelper.GetListOfAssets(listAssets, dataManager, navManager, groupInfo, listAssets);
            }
        }

        #endregion
        #region Property

        private System.Collections.ObjectModel.ObservableCollection<IAssetVisualTemplate> myListItems = new System.Collections.ObjectModel.ObservableCollection<IAssetVisualTemplate>();

        public System.Collections.ObjectModel.ObservableCollection<IAssetVisualTemplate> ListItems
        {
            get
            {
                return myListItems;
            }
            set
            {

                // No change notification is raised, so a view sees a new collection only if it is
                // assigned before binding.
                myListItems = value;
            }
        }

        public AssetTemplateTypes Type
        {
            get
            {
                return AssetTemplateTypes.ListTemplates;
            }
        }

        #endregion




    }
}
