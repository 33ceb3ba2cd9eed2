/*
 * Builds and maintains an editable grid of rows for a multi-input asset, one row of field view
 * models per entry in its bound data. The constructor picks a row count from the stored data and
 * the minimum row setting, then builds each row with AddRowsItems. AddRowsItems turns each column
 * template into an input or choice asset bound to that row's index, wraps it in a view model, and
 * gives the row its own copies of the actions. The add command appends a row up to a maximum. The
 * delete command first splices the stored data, then removes the row from the list and renumbers
 * the rows after it. The row list, the column count and the asset are the state shared by all of
 * these.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Fields.FieldTemplateViewModels
{
    /// <summary>
    /// Layout of MultiInputCardVM
    /// </summary>
    public class MultiInputCardLayoutFieldTemplateVM : DataGridBase, IAssetVisualTemplate
    {
        #region Properties & Members

        /// <summary>
        /// Field
        /// </summary>
        private IMultiInputAsset multiInputAsset;

        /// <summary>
        /// numberOfColumns
        /// </summary>
        private int numberOfColumns;

        /// <summary>
        /// MultiInputList
        /// </summary>
        private ObservableCollection<MultiInputRowInfo> myMultiInputlList = new ObservableCollection<MultiInputRowInfo>();

        /// <summary>
        /// UpdateCommand for the buttons in the action list.
        /// </summary>
        private RelayCommand<string> myActionCommand = null;

        /// <summary>
        /// Command for the delete action button.
        /// </summary>
        private RelayCommand<object> myDeleteActionCommand = null;

        /// <summary>
        /// Gets Multi Input List.
        /// </summary>
        /// <value>
        /// Multi Input List.
        /// </value>
        public ObservableCollection<MultiInputRowInfo> MultiInputlList
        {
            get
            {
                return myMultiInputlList;
            }

            set
            {
                // Replacing the whole collection raises a change notification, so bound views
                // rebind to the new list.
                myMultiInputlList = value;
                OnPropertyChanged("MultiInputlList");
            }
        }


        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiInputCardLayoutFieldTemplateVM" /> class.
        /// </summary>
        /// <param name="multiInputAsset">The field metadata.</param>
        /// <param name="navManager">The nav manager.</param>
        /// <param name="dataManager">The data manager.</param>
        public MultiInputCardLayoutFieldTemplateVM(IMultiInputAsset multiInputAsset, INavigationManager navManager, IDataManager dataManager) : base(multiInputAsset, dataManager, navManager)
        {
            // With no asset, the list stays empty and both commands later do nothing, because
            // AddRowsItems and AddRowExecute check for a null asset.
            if (multiInputAsset == null)
            {
                return;
            }

            this.multiInputAsset = multiInputAsset;
            AddRows();
        }

        /// <summary>
        /// Builds the initial rows, indexed from zero, so each row's bindings match its position in
        /// the stored data.
        /// </summary>
        private void AddRows()
        {   
            int rows = RowsWithData(multiInputAsset);
            // Keeps at least one row even when RowsWithData returns zero or less, for example when
            // a negative minimum is configured.
            rows = rows > 0 ? rows : 1;
            for (int i = 0; i < rows; i++)
            {
                this.AddRowsItems(i);
            }
        }
        /// <summary>
        /// Adds one row at the end of MultiInputlList and binds its fields to index rowNumber of
        /// the multi-input binding. If the asset has no column templates, no row is added.
        /// </summary>
        private void AddRowsItems(int rowNumber)
        {
            if (this.multiInputAsset != null && this.multiInputAsset.Value != null && this.multiInputAsset.Value.Asset != null)
            {
                List<object> o = this.multiInputAsset.Value.Asset.Values;
                if (o != null && o.Count > 0)
                {
                    // Each column template becomes one column. The Type property reads this count,
                    // so it must be set before the ParentAssetStack is built below.
                    numberOfColumns = o.Count;
                    var  Serializer = Ioc.Resolve<IJsonSerializer>();                    
                    var orderedFields = new ObservableCollection<IAssetVisualTemplate>();
         
                    foreach (object e in o)
                    {
                        dynamic obj = ((dynamic)e)["asset"];

                        dynamic assetTemplate = null;
                        if (obj != null && obj["type"] != null)
                        {
                            AssetTemplateTypes assetTemplateType = AssetTemplateTypes.Unknown;
                            // Matching is case-insensitive. Any type other than input or choice
                            // leaves the template type Unknown and the template null, and both are
                            // still passed to the factory.
                            string value = obj["type"].ToString().ToLower();
                            string binding = this.GetRowBindings(obj, rowNumber);
                            switch (value)
                            {
                                case "input":
                                    assetTemplateType = AssetTemplateTypes.SinglelineFieldCardLayout;
                                    assetTemplate = Serializer.DeserializeInto(typeof(IInputAsset), obj.ToString());
                                    break;
                                case "choice":
                                    assetTemplateType = AssetTemplateTypes.RadioButtonFieldCardLayout;
                                    assetTemplate = Serializer.DeserializeInto(typeof(IChoiceAsset), obj.ToString());
                                    break;
                            }

                            if (assetTemplate != null)
                            {  
                                assetTemplate.Columns = numberOfColumns;
                                assetTemplate.Binding = binding;
                                // Type depends on numberOfColumns. With 7 columns this appends
                                // RoutingsFieldMoreThanSixColumns, and with 6 or fewer it appends
                                // RoutingsFieldLessThanSixColumns.
                                assetTemplate.ParentAssetStack = this.multiInputAsset.ParentAssetStack + "." + Type.ToString();
                            }

                            dynamic assetVM = AssetVMSelectorFactory.GetAssetVM(assetTemplateType, assetTemplate, DataManager, NavigationManager);

                            // In grids of up to six columns, only the first row shows column
                            // labels; rows after it hide theirs.
                            if (assetVM != null && rowNumber > 0 && numberOfColumns <= 6)
                            {
                                assetVM.LabelTextItemsVisibility = false;
                            }

                            orderedFields.Add(assetVM);
                        }
                    }

                    List<IAction> actionsList = new List<IAction>();
                    if (this.multiInputAsset.Value.Asset.Actions != null)
                    {
                        foreach (IAction action in this.multiInputAsset.Value.Asset.Actions)
                        {
                            // Each row gets cloned actions, so every row carries its own
                            // RowNumber. The delete command reads that number to know which row to
                            // remove.
                            IAction clonedAction = action.Clone() as IAction;
                            if (clonedAction != null)
                            {
                                clonedAction.RowNumber = rowNumber;
                                actionsList.Add(clonedAction);
                            }
                        }
                    }

                    // The display label is one-based: row index 0 shows as "1. ".
                    MultiInputlList.Add(new MultiInputRowInfo
                    {
                        RowNumber = (rowNumber + 1).ToString() + ". ",
                        RowInformation = orderedFields,
                        RowActionList = actionsList
                    });
                }
            }
        }
        #endregion
        #region Prive Methods
        /// <summary>
        /// Builds one field's binding for a given row. For example, the binding "a.row.amount"
        /// keeps only its last piece, "amount". With a multi-input binding of "items" and row 2,
        /// the result is "items[2].amount". Returns an empty string when the asset has no binding.
        /// </summary>
        private string GetRowBindings(dynamic asset, int rowNum)
        {
            string parentBinding = string.Empty;

            if (asset != null && asset["binding"] != null)
            {
                dynamic assetBinding = asset["binding"].ToString();
                char[] separator = new char[] { '.' };

                //Split it by the separator and we just want the last piece. This should give us the binding of the asset that is between Row nodes
                string[] splitParentBinding = assetBinding.Split(separator);
                assetBinding = splitParentBinding[splitParentBinding.Length - 1];

                //Append the Multi-Input's binding to the asset binding.
                parentBinding = multiInputAsset.Binding + "[" + rowNum + "]." + assetBinding;
            }
            return parentBinding;
        }

        /// <summary>
        /// RowWithData.
        /// </summary>
        /// <param name="field">field</param>
        /// <returns>rowswithdata</returns>
        private int RowsWithData(IMultiInputAsset field)
        {
            // Without a field or a data manager, a single row is assumed.
            if (field == null || this.DataManager == null)
            {
                return 1;
            }

            dynamic tempData = null;
            string XML = this.DataManager.GetDataValue(field.Binding);
            var Serializer = Ioc.Resolve<IJsonSerializer>();
            tempData = Serializer.DeserializeInto(null, XML);
            // Count is read dynamically from the deserialized value. A missing value counts as
            // zero stored rows.
            int rowswithData = tempData != null && tempData.Count != null ? tempData.Count: 0;
            // A MinRows of 0 means not set and is treated as 1.
            int minRows = (field.MetaData != null && field.MetaData.MinRows != 0) ? field.MetaData.MinRows : 1;
               
             return Math.Max(rowswithData, minRows);
        }

        #endregion

        /// <summary>
        /// Gets Type.
        /// </summary>
        /// <value>
        /// TYPE
        /// </value>
        public AssetTemplateTypes Type
        {
            get
            {
                // Exactly six columns still counts as the fewer-than-six layout.
                if (numberOfColumns > 6)
                {
                    return AssetTemplateTypes.RoutingsFieldMoreThanSixColumns;
                }

                return AssetTemplateTypes.RoutingsFieldLessThanSixColumns;
            }
        }

        /// <summary> 
        /// Gets the ActionCommand for the Add Row button
        /// </summary> 
        public ICommand ActionCommand
        {
            get
            {
                // The command is created on first access and reused afterwards. Its string
                // parameter is passed to AddRowExecute.
                if (myActionCommand == null)
                {
                    this.myActionCommand = new RelayCommand<string>(
                    (o) =>
                    {
                        this.AddRowExecute(o);
                    });
                }

                return myActionCommand;
            }
        }


        /// <summary>
        /// Gets ActionList.
        /// </summary>
        /// <value>
        /// Action List.
        /// </value>
        public List<IAction> ActionList
        {
            get
            {
                // Returns the asset's own action list, not the per-row clones made in
                // AddRowsItems.
                if (this.multiInputAsset != null)
                {
                    return this.multiInputAsset.Actions;
                }

                return null;
            }
        }

        /// <summary> 
        /// Gets the UpdateCommand for the DeleteAction button
        /// </summary> 
        public ICommand DeleteActionCommand
        {
            get
            {
                if (this.myDeleteActionCommand == null)
                {
                    // Created lazily. The parameter is expected to be the IAction of the row to
                    // delete, carrying that row's RowNumber.
                    this.myDeleteActionCommand = new RelayCommand<object>(
                    (o) =>
                    {
                        this.ExecuteDeleteAction(o);
                    });
                }

                return this.myDeleteActionCommand;
            }
        }

        #region Internal Methods
        /// <summary>
        /// ExecuteData.
        /// </summary>
        /// <param name="value" > parameter value</param>
        /// <returns>return variable</returns>
        private object ExecuteDeleteAction(object value)
        {
            //// Each action is a IAction object carrying the RowNumber, which is used to delete the selected row.
            IAction iaction = value as IAction;

            if (iaction != null)
            {
                if (multiInputAsset != null && multiInputAsset.Binding != null)
                {
                    //// Set our action from the view to these parameters.
                    int rowToDelete = iaction.RowNumber;
                   
                    if (multiInputAsset.Binding != null)
                    {
                        // Removes entry rowToDelete from the data at the multi-input binding. Its
                        // Status tells whether that worked.
                        var resultContent =  DataManager.SpliceMultiInput(multiInputAsset.Binding, rowToDelete);
                        var result = resultContent.Status;
                        if(result == true)
                        {
                            // When the first row is removed, the second row becomes the first, so
                            // its hidden column labels are turned back on.
                            if (rowToDelete == 0 && MultiInputlList.Count > 1)
                            {
                                foreach(var o in MultiInputlList[1].RowInformation)
                                {
                                    var b = o as FieldTemplateBaseVM;
                                    if(b != null)
                                    {
                                        b.LabelTextItemsVisibility = true;
                                        b.LabelTextItems = null;
                                    }
                                }

                            }
                            //// Remove the row from the UI's group
                            MultiInputlList.RemoveAt(rowToDelete);

                            //// Go through the rows after the one we just removed and update the bindings
                            for (int i = rowToDelete; i < MultiInputlList.Count; i++)
                            {
                                MultiInputRowInfo row = MultiInputlList[i];

                                //// Update RowActionList
                                if (row.RowActionList != null)
                                {
                                    foreach (IAction action in row.RowActionList)
                                    {
                                        action.RowNumber = i;
                                    }
                                }

                                //// Update the bindings
                                if (row.RowInformation != null)
                                {
                                    foreach (FieldTemplateBaseVM controlAsset in row.RowInformation)
                                    {
                                        string oldBinding = "[" + (i + 1).ToString() + "]";
                                        string newBinding = "[" + i.ToString() + "]";
                                        if (controlAsset != null && controlAsset.FieldAssetBinding != null)
                                        {
                                            controlAsset.FieldAssetBinding = controlAsset.FieldAssetBinding.Replace(oldBinding, newBinding);
                                        }
                                    }
                                }

                                row.RowNumber = (i + 1).ToString() + ". ";
                                // Assigning the row back by index raises a replace notification,
                                // so the view refreshes the renumbered row.
                                MultiInputlList[i] = row;
                            }
                        }
                        else
                        {

                            //// Show a notification saying that it failed.
                            Logger.Instance().Error("MultiInputFieldTemplateVM->DeleteRowExecute() -- Deleting Row Failed!");
                            //// Break out of saving
                            throw new System.Exception();
                        }
                    }
                }
            }

            // If the last remaining row was deleted, a fresh row 0 is added so the grid is never
            // left empty.
            if (MultiInputlList.Count == 0)
            {
                AddRowsItems(0);
            }

            return null;
        }

        /// <summary>
        /// ExecuteData.
        /// </summary>
        /// <param name="o" > parameter value</param>
        /// <returns>return variable</returns>
        private object AddRowExecute(String o)
        {
            if (this.multiInputAsset == null)
            {
                return null;
            }

            // The limit defaults to 200 rows. A MaxRows of 0 means not set.
            int maxRows = 200;
            if (this.multiInputAsset.MetaData != null && this.multiInputAsset.MetaData.MaxRows != 0)
            {
                maxRows = this.multiInputAsset.MetaData.MaxRows;
            }

            if (this.MultiInputlList != null && this.MultiInputlList.Count < maxRows)
            {
                // The new row's index equals the current count, so it is appended at the end and
                // bound to the next index in the stored data.
                int rowNumber = this.MultiInputlList.Count;
                this.AddRowsItems(rowNumber);
            }

            return null;
        }

        #endregion
    }
}
