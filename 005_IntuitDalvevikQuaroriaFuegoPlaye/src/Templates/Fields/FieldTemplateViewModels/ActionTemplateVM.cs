/*
 * Backs the view of an action asset: the constructor copies the asset's label and its expression
 * as text, and keeps the data manager. Reading ActionCommand creates the command once, and
 * invoking it hands that expression text to the data manager for evaluation. Type marks this view
 * model as an action template.
 */
using System;
using System.Windows.Input;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Fields.FieldTemplateViewModels
{
    public class ActionTemplateVM : AssetTemplateBaseVM, IAssetVisualTemplate
    {
        private IDataManager DataManager;
        #region **Public Properties**
        public ISimpleLabel Label { get; set; }
        #endregion
         public string Expression { get; set; }
        public ActionTemplateVM(IActionAsset actionAsset, INavigationManager navManager, IDataManager dataManager, IGroupInfo groupinfo = null)
            : base(dataManager,navManager, actionAsset)
        {
            // With a null asset, Label and Expression stay null, and the command still runs,
            // passing a null expression.
            if (actionAsset != null)
            {
                 Label = actionAsset.Label;
                if(actionAsset.Exp!=null)
                {
                    Expression = actionAsset.Exp.ToString();
                }
            }
            // Kept even when null, in which case ExecuteAction does nothing.
            DataManager = dataManager;
        }

        #region ## Commands ## 
        private RelayCommand<string> myActionCommand;

        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    // The command's string parameter is ignored, and the same instance is returned
                    // on every later read.
                    myActionCommand = new RelayCommand<string>(o => ExecuteAction());
                }
                
                return myActionCommand;
            }
        }
        #endregion
        #region ## Command Handlers ##

        object ExecuteAction()
        {
            if(DataManager !=null)
            {
                DataManager.Evaluate(Expression);
            }
            // Evaluate's result is discarded, and this always returns null.
            return null;
        }
        #endregion

        #region ** Public Methods **

        public AssetTemplateTypes Type
        {
            get
            {
                return AssetTemplateTypes.ACTION;
            }
        }
        #endregion

    }
}
