/*
 * Builds and runs an editable data grid for a multi-input asset. Each entry in the asset's value
 * list becomes an input column, each action becomes a button column, and each row is bound to one
 * element of the collection named by the asset's binding. The constructor has to build the model
 * column definitions first, then the WPF template columns from them, then the rows, because rows
 * read each column's property name and binding key. Each row keeps its data-manager keys as
 * indexed paths such as items[0].name. Adding a row appends an empty one up to a cap, and deleting
 * a row splices the stored collection, then renumbers and re-indexes every later row so row
 * numbers and keys stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Logger = Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Logger;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    /// <summary>
    ///   This is the View Model class for MultiInput Asset.
    /// </summary>
    public class MultiInputFieldTemplateVM : DataGridBase, IAssetVisualTemplate
    {
        /// <summary>
        /// Set in the constructor. When the constructor gets null it stays null, so Add does
        /// nothing, Delete does nothing and ActionText is empty.
        /// </summary>
        private IMultiInputAsset multiInputAsset;

        /// <summary>
        /// Created on first read of AddRowAction and reused after that.
        /// </summary>
        private RelayCommand<string> myAddRowAction;

        /// <summary>
        /// Created on first read of ActionCommited and reused after that.
        /// </summary>
        private ICommand myActionCommited;

        /// <summary>
        /// Position i always holds the row numbered i + 1, and DeleteRowExecute depends on that to
        /// turn a row number into an index.
        /// </summary>
        private ObservableCollection<RowValues> myInputTabelList = new ObservableCollection<RowValues>();

        /// <summary>
        ///   Initializes a new instance of the <see cref="MultiInputFieldTemplateVM" /> class.
        /// </summary>
        /// <param name="multiInputAsset">The multi input asset.</param>
        /// <param name="navManager">Instance of the NavigationManager</param>
        /// <param name="dataManager">The data manager.</param>
        public MultiInputFieldTemplateVM(IMultiInputAsset multiInputAsset, INavigationManager navManager, IDataManager dataManager)
            : base(multiInputAsset, dataManager, navManager)
        {
            // The base constructor has already run, so a null asset gives an instance with no
            // columns and no rows.
            if (multiInputAsset == null)
            {
                return;
            }

            this.Binding = multiInputAsset.Binding;
            this.multiInputAsset = multiInputAsset;

            // Without a value list there is nothing to build columns from, so the grid stays empty
            // and AddRowExecute also refuses to add rows.
            if ((multiInputAsset.Value != null) && (multiInputAsset.Value.Asset != null) && (multiInputAsset.Value.Asset.Values != null))
            {
                // The order matters: CreateRow reads ColumnDefinition, and the view columns are
                // generated from it.
                this.CreateModelColumnDefinition(multiInputAsset.Value.Asset);
                this.CreateViewColumnDefinition();
                this.AddRows(multiInputAsset);
            }
        }

        /// <summary>
        ///   Gets or sets the list values for the Data Grid control items.
        /// </summary>
        /// <value>
        ///   The list of Values.
        /// </value>
        public ObservableCollection<RowValues> InputTabelList
        {
            get
            {
                return myInputTabelList;
            }

            set
            {
                myInputTabelList = value;
                // Replacing the whole collection has to be announced so the grid rebinds; adding
                // or removing items is announced by the ObservableCollection itself.
                this.OnPropertyChanged("InputTabelList");
            }
        }

        /// <summary>
        ///   Gets the action command for Add button.
        /// </summary>
        /// <value>The action command.</value>
        public ICommand AddRowAction
        {
            get
            {
                if (myAddRowAction == null)
                {
                    myAddRowAction = new RelayCommand<string>(
                                                              o => AddRowExecute(o));
                }

                return myAddRowAction;
            }
        }

        /// <summary>
        ///   Gets the Action text that denotes the caption for the Add Button.
        /// </summary>
        /// <value>The Action text.</value>
        public string ActionText
        {
            get
            {
                if (multiInputAsset != null)
                {
                    // Only the first action supplies this caption, even though
                    // CreateModelColumnDefinition adds a button column for every action.
                    if (multiInputAsset.Actions.Any())
                    {
                        if ((multiInputAsset.Actions[0].Label != null) && (multiInputAsset.Actions[0].Label.Asset != null))
                        {
                            return multiInputAsset.Actions[0].Label.Asset.Value;
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        ///   Gets the action command for Delete button.
        /// </summary>
        /// <value>The action command.</value>
        public ICommand ActionCommited
        {
            get
            {
                if (myActionCommited == null)
                {
                    myActionCommited = new RelayCommand<object>(
                                                                o => DeleteRowExecute(o));
                }

                return myActionCommited;
            }
        }

        /// <summary>
        ///   Gets the type.
        /// </summary>
        /// <value>The type.</value>
        AssetTemplateTypes IAssetVisualTemplate.Type
        {
            // Explicit interface implementation, so the template type can only be read through
            // IAssetVisualTemplate.
            get { return AssetTemplateTypes.MultiInputField; }
        }

        /// <summary>
        /// Add Rows to the Data Grid
        /// </summary>
        /// <param name="field">IMultiAsset Field aka MultiInput Field</param>
        private void AddRows(IMultiInputAsset field)
        {
            if (field == null)
            {
                return;
            }

            // With no DataManager no rows are added at all, not even the minimum.
            if (DataManager != null)
            {
                dynamic dynaamicCollection = null;
                string jsonCollection = DataManager.GetDataValue(field.Binding);
                // If the stored JSON fails to deserialize, the error is logged and the field is
                // treated as having zero existing rows.
                try
                {
                    IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                    dynaamicCollection = serializer.DeserializeInto(null, jsonCollection);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("MultiInputFieldTemplateVM->AddInputFields  -- Failed to deserialize ->\n" + jsonCollection, ex);
                }

                int existingRows = ((dynaamicCollection != null) && (dynaamicCollection.Count != null)) ? dynaamicCollection.Count : 0;
                // A MinRows of 0 or missing metadata means one row. For example, 3 stored elements
                // and MinRows 5 give 5 rows, of which rows 1 to 3 are filled and rows 4 and 5 are
                // empty.
                int minRows = ((field.MetaData != null) && (field.MetaData.MinRows != 0)) ? field.MetaData.MinRows : 1;
                int maxRows = Math.Max(existingRows, minRows);
                for (int i = 1; i <= maxRows; i++)
                {
                    // Only rows backed by stored elements read their values; the extra rows start
                    // blank.
                    InputTabelList.Add(this.CreateRow(i, i <= existingRows));
                }
            }
        }

        /// <summary>
        /// Executes when user clicks Add Row button in the MultiInput UI.
        /// </summary>
        /// <param name="o">Object</param>
        private object AddRowExecute(string o)
        {
            // Without values there are no columns to build a row from, so Add does nothing.
            if ((this.multiInputAsset == null) || (this.multiInputAsset.Value == null) || (this.multiInputAsset.Value.Asset == null) || (this.multiInputAsset.Value.Asset.Values == null))
            {
                return null;
            }
            else
            {
                // 200 is the cap when metadata gives no MaxRows or gives 0. Once the grid reaches
                // the cap, Add is silently ignored.
                int maxRows = 200;
                if ((this.multiInputAsset.MetaData != null) && (this.multiInputAsset.MetaData.MaxRows != 0))
                {
                    maxRows = this.multiInputAsset.MetaData.MaxRows;
                }

                if (this.InputTabelList.Count < maxRows)
                {
                    // The new row takes the next number, so its keys point at the next collection
                    // index (Count). Nothing is written to the data manager here.
                    int rowCount = InputTabelList.Count + 1;
                    RowValues row = this.CreateRow(rowCount, false);
                    this.InputTabelList.Add(row);
                }
            }

            return null;
        }

        /// <summary>
        /// Executes when user clicks Delete Row button in the MultiInput UI.
        /// </summary>
        /// <param name="value">Object</param>
        private object DeleteRowExecute(object value)
        {
            RowValues row = value as RowValues;
            if(row != null && this.multiInputAsset != null)
            {
                if (this.multiInputAsset.Binding != null)
                {
                    string collectionBinding = this.multiInputAsset.Binding;
                    int rowIndex = row.RowNumber - 1;
                    // The stored collection is spliced first, and the grid changes only if that
                    // succeeds, so the grid and the stored data do not drift apart.
                    SetDataValueResult result = DataManager.SpliceMultiInput(collectionBinding, rowIndex);
                    if (result.Status == true)
                    {
                        // rowIndex is both the removed row's position in the list and its
                        // collection index, so every row after it moves down by one.
                        this.InputTabelList.RemoveAt(rowIndex);

                        // Renumber the remaining rows and rebind them using the new row number.
                        for (int i = rowIndex; i < this.InputTabelList.Count; i++)
                        {
                            RowValues rowItem = this.InputTabelList[i];
                            rowItem.Column1 = (i + 1) + ".";
                            rowItem.RowNumber = i + 1;

                            // Columns 2 to 7 are the bound value columns renumbered here; column 1
                            // holds the row label.
                            for (int j = 2; j < 8; j++)
                            {
                                Object currentBindingObject = rowItem.GetType().GetProperty("Column" + j + "Binding").GetValue(rowItem, null);
                                if (currentBindingObject != null)
                                {
                                    // For example, deleting row 2 of 4 moves the old row 3 to
                                    // index 1. With i = 1, its keys change from "[2]" to "[1]" and
                                    // its label becomes "2.".
                                    string oldreplacement = "[" + (i + 1) + "]";
                                    string newreplacement = "[" + i + "]";
                                    currentBindingObject = currentBindingObject.ToString().Replace(oldreplacement, newreplacement);
                                    rowItem.GetType().GetProperty("Column" + j + "Binding").SetValue(rowItem, currentBindingObject, null);
                                }
                            }
                            // Reassigning the same item raises a Replace notification on the
                            // collection, so the grid redraws the row with its new label.
                            this.InputTabelList[i] = rowItem;
                        }
                    }
                    else
                    {
                        Logger.Instance().Error("MultiInputFieldTemplateVM->DeleteRowExecute() -- Deleting Row Failed!");
                        // The logged error is followed by a throw, so the failure reaches the
                        // command's caller and the grid is left unchanged.
                        throw new Exception();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Create Row
        /// </summary>
        /// <param name="rowNumber">RowNumber as Integer</param>
        /// <returns>Row Values</returns>
        private RowValues CreateRow(int rowNumber, bool fillData)
        {
            // Column1 only shows the row label, such as "3.", and has no binding.
            RowValues rowValues = new RowValues { Column1 = rowNumber + "." };
            // Keys use the zero-based collection index, so row 1 binds to element [0]. This line
            // needs the asset's value list, which both callers check for beforehand.
            this.SetRowBindings(rowValues, this.multiInputAsset.Value.Asset.Values, rowNumber - 1);

            foreach (ColumnDataModel column in this.ColumnDefinition)
            {
                // Button columns carry no data, and columns with no JSON binding are left unset.
                if (!string.IsNullOrEmpty(column.JSONBinding) && column.ControlType != ControlType.Button)
                {
                    string key = column.BindingInformation;
                    // BindingInformation names a RowValues property such as Column2, and the
                    // matching Column2Binding holds the key SetRowBindings put there.
                    string bindingKey = (string)rowValues.GetType().GetProperty(key + "Binding").GetValue(rowValues, null);

                    string value = string.Empty;
                    if (fillData == true)
                    {
                        value = this.GetColumnValueFormatted(bindingKey);
                    }
                    else
                    {
                        value = string.Empty;
                    }

                    // Both the text and the selected item get the same value, so the cell shows it
                    // whether it is a text column or a combo column.
                    rowValues.GetType().GetProperty(key).SetValue(rowValues, value, null);
                    rowValues.GetType().GetProperty(key + "SelectedItem").SetValue(rowValues, value, null);
                }
            }

            rowValues.RowNumber = rowNumber;
            return rowValues;
        }

        /// <summary>
        /// Get Json Value of the Column
        /// </summary>
        /// <param name="columnBindingKey">string as Json Binding Key of the Column.</param>
        /// <returns>Formatted String</returns>
        private string GetColumnValueFormatted(string columnBindingKey)
        {
            // The data manager formats the raw value. If formatting fails, the raw value is
            // returned as it is.
            string value = DataManager.GetDataValue(columnBindingKey);
            SetDataValueResult formatterValue = DataManager.FormatDataValue(columnBindingKey, value);
            if (formatterValue.Status)
            {
                IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
                // The formatted content is JSON, and only its "value" member is shown. If that
                // member is missing, the raw value is kept.
                dynamic containerValues = serializer.DeserializeInto(null, formatterValue.Content);
                dynamic uiControlValue = null;
                if ((containerValues != null) && (containerValues["value"] != null))
                {
                    uiControlValue = containerValues["value"].ToString();
                }

                if (uiControlValue != null)
                {
                    value = uiControlValue.ToString();
                }
            }

            return value;
        }

        /// <summary>
        /// Set Row Bindings from the values of collection binding.
        /// </summary>
        /// <param name="rowValues">Row Values</param>
        /// <param name="values">Values from the collection Binding.</param>
        /// <param name="rowNum">int RowNumber</param>
        private void SetRowBindings(RowValues rowValues, dynamic values, int rowNum)
        {
            // Columns start at 2 to match CreateModelColumnDefinition, since Column1 is the row
            // label.
            int count = 2;

            foreach (var value in values)
            {
                dynamic asset = value["asset"];
                if ((asset != null) && (asset["binding"] != null))
                {
                    string destBindingPath = asset["binding"].ToString();
                    char[] delimiterChars = { '.' };
                    string[] arraybind = destBindingPath.Split(delimiterChars);
                    string fieldname = string.Empty;

                    // A binding that contains the collection binding is rooted at the collection.
                    // Otherwise everything but the last segment becomes the collection path, so
                    // "a.b.c" at row index 0 becomes "a.b[0].c".
                    if (destBindingPath.Contains(this.multiInputAsset.Binding))
                    {
                        fieldname = this.multiInputAsset.Binding;
                    }
                    else
                    {
                        string[] arraybindwitoutkey = arraybind.Take(arraybind.Count() - 1).ToArray();
                        fieldname = string.Join(".", arraybindwitoutkey);
                    }

                    destBindingPath = arraybind[arraybind.Length - 1];
                    // For example, collection "items", entry binding "items.name" and rowNum 0
                    // give the key "items[0].name".
                    string key = fieldname + "[" + rowNum + "]." + destBindingPath;

                    rowValues.GetType().GetProperty("Column" + count + "Binding").SetValue(rowValues, key, null);
                }

                // The count goes up for every entry, even one without a binding, whose
                // ColumnNBinding is then left unset.
                count++;
            }
        }

        /// <summary>
        /// Add columns based on multiInput model json.
        /// </summary>
        private void CreateViewColumnDefinition()
        {
            // Runs after CreateModelColumnDefinition, which fills ColumnDefinition in value order
            // and then adds the action buttons, so grid columns come out in that order.
            if (ColumnDefinition == null)
            {
                return;
            }

            // Any exception is logged and ends the loop, so columns after the failing one are
            // never added.
            try
            {
                foreach (var column in ColumnDefinition)
                {
                    FrameworkElementFactory factory = null;
                    DataTemplate dataTemplateForCell = new DataTemplate();

                    switch (column.ControlType)
                    {
                        // Label columns size to their content and have no header.
                        case ControlType.TextBlock:
                            dataTemplateForCell.VisualTree = this.GetTextBlockElement(column);
                            DataGridColumns.Add(new DataGridTemplateColumn { CellTemplate = dataTemplateForCell, Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                            break;
                        case ControlType.TextBox:
                            dataTemplateForCell.VisualTree = this.GetTextBoxElement(column);
                            dataTemplateForCell.VisualTree.SetValue(Control.MarginProperty, new Thickness(10, 8, 0, 5));
                            // The shared text-box style is applied only when the application
                            // resources define it.
                            Style textbox = Application.Current.Resources["interviewTextBoxStyle"] as Style;

                            if (textbox != null)
                            {
                                dataTemplateForCell.VisualTree.SetValue(Control.StyleProperty, textbox);
                            }

                            DataGridColumns.Add(new DataGridTemplateColumn { CellTemplate = dataTemplateForCell, Header = column.HeaderText, MaxWidth = 335, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
                            break;
                        case ControlType.ComboBox:
                            // The combo-box helper returns a whole DataTemplate, unlike the other
                            // cases, which set only a visual tree.
                            dataTemplateForCell = this.GetComboBoxElement(column);
                            DataGridColumns.Add(new DataGridTemplateColumn { CellTemplate = dataTemplateForCell, Header = column.HeaderText, MaxWidth = 335, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
                            break;
                        case ControlType.Button:
                            factory = this.GetButtonElement(column);
                            // A cell's DataContext is its row, so the command is taken from the
                            // DataContext of the nearest DataGrid, which holds this view model's
                            // ActionCommited.
                            var commandBinding = new Binding("DataContext.ActionCommited") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1) };
                            factory.SetValue(Button.CommandProperty, commandBinding);
                            dataTemplateForCell.VisualTree = factory;
                            DataGridColumns.Add(new DataGridTemplateColumn { CellTemplate = dataTemplateForCell, Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("MultiInputFieldTemplateVM->AddColumns() -- Adding column failed", ex);
            }
        }

        /// <summary>
        /// Create Column Definition based on Column Model JSON per asset.
        /// </summary>
        /// <param name="inputGroupAsset">IInputGroupAsset as value.Asset </param>
        private void CreateModelColumnDefinition(IInputGroupAsset inputGroupAsset)
        {
            if (inputGroupAsset == null)
            {
                return;
            }

            List<object> values = inputGroupAsset.Values;
            // Numbering starts at 2 because Column1 is reserved for the row label.
            int columnCount = 2;
            if ((values != null) && (values.Count > 0))
            {
                foreach (var value in values)
                {
                    dynamic containerValues = value;
                    dynamic asset = containerValues["asset"];
                    if ((asset != null))
                    {
                        string label = string.Empty;

                        // Get Label value
                        if ((asset["label"] != null) && (asset["label"]["asset"] != null) && (asset["label"]["asset"]["value"] != null))
                        {
                            label = asset["label"]["asset"]["value"].ToString();
                        }

                        string assetJson = asset.ToString();

                        // Update Column Definitions for Dynamic grid.
                        this.UpdateColumnDefinition(label, columnCount, assetJson);
                        // The column number goes up only for entries that have an asset.
                        columnCount++;
                    }
                }
            }

            if ((inputGroupAsset.Actions != null) && (inputGroupAsset.Actions.Count > 0))
            {
                foreach (var action in inputGroupAsset.Actions)
                {
                    if (action != null)
                    {
                        // The header text is the action's label when it has one, and the action
                        // value otherwise.
                        string value = (action.Label != null) && (action.Label.Asset != null) ? action.Label.Asset.Value : action.Value;
                        // Button columns use the action value as their binding information, and
                        // CreateRow skips them when filling data.
                        this.ColumnDefinition.Add(new ColumnDataModel() { ControlType = ControlType.Button, BindingInformation = action.Value, NavigationActionVisibility = "ActionVisibility", JSONBinding = value });
                    }
                }
            }
        }
    }
}
