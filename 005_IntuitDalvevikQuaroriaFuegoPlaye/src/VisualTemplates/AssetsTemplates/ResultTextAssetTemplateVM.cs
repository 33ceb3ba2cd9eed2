/*
 * Text view model for a result asset. All rendering state comes from TextAssetBaseVM; this class
 * adds only the constructor and a fixed Type of withResultTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates
{
    public class ResultTextAssetTemplateVM : TextAssetBaseVM, IAssetVisualTemplate
    {
        #region constructor
        /// <summary>
        /// Constructor for Result temaplte.
        /// </summary>
        public ResultTextAssetTemplateVM(IResultTextAsset resultAssets, INavigationManager navManager, IDataManager dataManager, IGroupInfo groupInfo)
            : base(dataManager, navManager, resultAssets)
        {
            if (resultAssets != null)
            {
                // FillInlines also records groupInfo, which the base reuses when it rebuilds the
                // inlines after a UI update broadcast. A null asset leaves Inlines empty and no
                // group info recorded.
                FillInlines(resultAssets, groupInfo);
            }
        }

        #endregion

        #region Property

        public AssetTemplateTypes Type
        {
            get
            {
                return AssetTemplateTypes.withResultTemplate;
            }
        }

        #endregion



    }
}
