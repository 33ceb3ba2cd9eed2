/*
 * Keeps the rows of a tabular grid in step with the data store and the screen: it styles rows,
 * copies cell values between rows, rebuilds the footer row and exposes the grid's bound
 * properties. ActionCommand routes a "copydata" request to CopyValues, and RepeatData runs
 * RepeatFirstEntry. Both write each copied cell back through SetValueWithBinding to the
 * DataManager and then call UpdateFooter. UpdateFooter treats the last entry of TabularDataList as
 * the footer: it removes it and appends a new one through AddFooter. DisposeAndUnsbscribe removes
 * this instance's event broadcaster subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using System.Windows.Controls;
using System.Windows;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates;
using System.Windows.Threading;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using System.Windows.Controls.Primitives;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class TabularDataTemplateVM : DataGridBase, IAssetVisualTemplate
    {
        /// <summary>
        /// Defines the Text Style binding based on the control type associated with each column defined
        /// </summary>
        /// <param name="rowValues"></param>
        /// <param name="SetDefaultStyle"></param>
        private void SetStyle(RowValues rowValues, bool SetDefaultStyle = true)
        {
            // Without a running WPF application there is no resource dictionary to look styles up
            // in, so no row style is set at all.
            if (Application.Current == null)
            {
                return;
            }

            foreach (ColumnDataModel column in this.ColumnDefinition)
            {
                // Each column runs in its own try block, so a failure on one column is logged and
                // the rest are still styled.
                try
                {
                    // A column with no StyleBinding has no RowValues property to receive a style,
                    // so it is skipped.
                    if (column.StyleBinding == null)
                    {
                        continue;
                    }

                    // For control types other than text and combo box, styleKey stays null.
                    string styleKey = null;
                    if (column.ControlType == ControlType.TextBlock || column.ControlType == ControlType.TextBox)
                    {
                        // SetDefaultStyle true picks the editable interview style, and false picks
                        // the style keyed as a text box to text block conversion; the combo box
                        // branch below follows the same rule.
                        styleKey = SetDefaultStyle ? "interviewTextBoxStyle" : "TextBoxToTextBlockStyle";
                    }
                    else if (column.ControlType == ControlType.ComboBox)
                    {
                        styleKey = SetDefaultStyle ? "interviewComboBoxStyle" : "ComboBoxToTextBlockStyle";
                    }
                    var style = Application.Current.Resources[styleKey] as Style;
                    // StyleBinding holds the name of a property on RowValues; reflection assigns
                    // the looked-up style to that property on this row. If no property has that
                    // name, GetProperty returns null, this call throws, and the catch below logs
                    // it.
                    rowValues.GetType().GetProperty(column.StyleBinding).SetValue(rowValues, style, null);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("TabularDataTemplateVM->SetStyle() - Error while setting style in the tabularData" + ex);
                }
            }
        }

        /// <summary>
        /// Gets the value held in the result and returns it as a string
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private string GetFormattedValue(SetDataValueResult result)
        {
            // The serializer is resolved from the container on each call.
            var jsonSerializer = Ioc.Resolve<IJsonSerializer>();
            dynamic container = jsonSerializer.DeserializeInto(null, result.Content);
            dynamic tabularData = null;
            // Returns null when Content deserializes to nothing or has no "value" entry; otherwise
            // the entry's text, e.g. a value of 12 yields "12".
            if (container != null && container["value"] != null)
            {
                tabularData = container["value"].ToString();
            }
            return (string)tabularData;
        }

        /// <summary>
        /// On Footer Changes update the Datagrid row UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateFooter(object sender, EventArgs e)
        {
            // The footer is rebuilt only when the footer asset and its Values exist; otherwise the
            // list is left as it is.
            if (this.tabularDataAsset.Footer != null && this.tabularDataAsset.Footer.Asset != null &&this.tabularDataAsset.Footer.Asset.Values!= null)
            {
                // The last list entry is the footer row; it is removed so AddFooter can append a
                // freshly built one in its place.
                this.TabularDataList.Remove(this.TabularDataList.Last());
                this.AddFooter();
            }
        }
        #region Action
        public ICommand ActionCommand
        {
            get
            {
                // The command is created on first access and cached in myActionCommand, so later
                // reads return the same instance.
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<object[]>(o => ExecuteAction(o));
                }
                return myActionCommand;
            }
        }

        /// <summary>
        /// Acts only when NavigationManager is set and the array has exactly three items: an action
        /// name equal to "copydata" ignoring case, metadata whose Type is "previnstance" ignoring
        /// case, and a target row index. Example: ["CopyData", meta, "3"] copies row 2 into row 3.
        /// Any other input does nothing.
        /// </summary>
        protected virtual void ExecuteAction(object[] list)
        {
            if (this.NavigationManager != null)
            {
                if (list != null && list.Length == 3)
                {
                    if (list[0] != null && list[0].ToString().ToLower() == "copydata")
                    {
                        IAcitonMetaData actionMetaData = list[1] as IAcitonMetaData;
                        if (actionMetaData != null && actionMetaData.Type.ToLower() == "previnstance")
                        {
                            if (list[2]!=null)
                            {
                                int instanceId = int.Parse(list[2].ToString());
                                // Row 0 has no previous row, so an index of 0 or less copies
                                // nothing.
                                if (instanceId > 0)
                                {
                                    this.CopyValues(instanceId - 1, instanceId);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion Action
        /// <summary>
        /// Copies Column2 through Column5 from row CopyFrom to row CopyTo and writes each value to
        /// its binding. Column1 is left unchanged.
        /// </summary>
        private void CopyValues(int CopyFrom, int CopyTo)
        {
            RowValues selectedRowValues = this.TabularDataList[CopyTo];
            selectedRowValues.Column2 = this.TabularDataList[CopyFrom].Column2;
            SetValueWithBinding(selectedRowValues.Column2, selectedRowValues.Column2Binding);
            selectedRowValues.Column3 = this.TabularDataList[CopyFrom].Column3;
            SetValueWithBinding(selectedRowValues.Column3, selectedRowValues.Column3Binding);
            selectedRowValues.Column4 = this.TabularDataList[CopyFrom].Column4;
            SetValueWithBinding(selectedRowValues.Column4, selectedRowValues.Column4Binding);
            selectedRowValues.Column5 = this.TabularDataList[CopyFrom].Column5;
            SetValueWithBinding(selectedRowValues.Column5, selectedRowValues.Column5Binding);
            // Removing and reinserting the same object at the same index raises Remove and Add
            // notifications on the ObservableCollection, so the bound grid redraws that row.
            this.TabularDataList.RemoveAt(CopyTo);
            this.TabularDataList.Insert(CopyTo, selectedRowValues);
            // The footer is rebuilt after the copy so it reflects the changed rows.
            this.UpdateFooter(null, null);
        }
        #region RepeatCode
        public bool RepeatButtonVisibility 
        { 
            get
            {
                // RepeatButtonVisibility is a flag: the getter returns it, and the setter stores
                // it and raises PropertyChanged even when the value is unchanged.
                return myRepeatButtonVisibility;
            }
            set
            {
                myRepeatButtonVisibility = value;
                OnPropertyChanged("RepeatButtonVisibility");
            }
        }

        private object RepeatFirstEntry(object obj)
        {
            // Starts at 1 because row 0 is the source, and stops before the last entry because
            // that is the footer. Example: with Count 5, rows 1, 2 and 3 take row 0's values.
            for (int i = 1; i < this.TabularDataList.Count - 1; i++)
            {
                RowValues selectedRowValues = this.TabularDataList[i];
                selectedRowValues.Column2 = this.TabularDataList[0].Column2;
                SetValueWithBinding(selectedRowValues.Column2, selectedRowValues.Column2Binding);
                selectedRowValues.Column3 = this.TabularDataList[0].Column3;
                SetValueWithBinding(selectedRowValues.Column3, selectedRowValues.Column3Binding);
                selectedRowValues.Column4 = this.TabularDataList[0].Column4;
                SetValueWithBinding(selectedRowValues.Column4, selectedRowValues.Column4Binding);
                selectedRowValues.Column5 = this.TabularDataList[0].Column5;
                SetValueWithBinding(selectedRowValues.Column5, selectedRowValues.Column5Binding);
                this.TabularDataList.RemoveAt(i);
                this.TabularDataList.Insert(i, selectedRowValues);
            }
            // The footer is rebuilt once, after all rows are filled.
            this.UpdateFooter(null, null);
            return null;
        }


        public void SetValueWithBinding(string value, string binding)
        {
            // A null or empty binding means the cell is not stored; only the row's in-memory value
            // changes.
            if (!string.IsNullOrEmpty(binding))
            {
                this.DataManager.SetDataValue(binding, value);
            }
        }
        public ICommand RepeatData
        {
            get
            {
                // Created once and cached in myRepeatData; the string parameter is passed to
                // RepeatFirstEntry.
                if (myRepeatData == null)
                {
                    myRepeatData = new RelayCommand<string>(o => { this.RepeatFirstEntry(o); });
                }
                return myRepeatData;
            }
        } 
        #endregion RepeatCode

        public ObservableCollection<RowValues> TabularDataList 
        {
            get
            {
                return myTabularDataList;
            }
            set
            {
                // Replacing the whole collection raises PropertyChanged so the grid rebinds to the
                // new list.
                myTabularDataList = value;
                OnPropertyChanged("TabularDataList");
            }
        }


        /// <summary>
        /// Modifiers for IAssetVisualTemplate.
        /// </summary>
        public List<Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model.IModifier> Modifiers
        {
            get
            {
                // Returns null when no asset is loaded; otherwise the asset's modifiers read
                // through IModifiers.
                if (tabularDataAsset != null)
                {
                    return (tabularDataAsset as IModifiers).Modifiers;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the datagrid columns generated out of the Columns supplied in the tabularData asset.
        /// </summary>
        public ObservableCollection<DataGridColumn> DataGridColumns
        {
            get
            {
                // There is no setter; columns change by editing this collection itself.
                return myDataGridColumns;
            }
        }

        /// <summary>
        /// Returns the asset type based on the role defined.
        /// </summary>
        public AssetTemplateTypes Type
        {
            get
            {
                // Role is compared ignoring case: "summarygrid" and "monthlyamount" map to
                // TableData, "showthemath" maps to ShowTheMath. Any other role, or missing
                // metadata, gives TabularData.
                if (tabularDataAsset != null && tabularDataAsset.MetaData != null && !string.IsNullOrEmpty(tabularDataAsset.MetaData.Role))
                {
                    switch (tabularDataAsset.MetaData.Role.ToLower())
                    {
                        case "summarygrid":
                        case "monthlyamount":
                            return AssetTemplateTypes.TableData;
                        case "showthemath":
                            return AssetTemplateTypes.ShowTheMath;
                    }
                }
                return AssetTemplateTypes.TabularData;
            }
        }

        #region IDisposable

        private void DisposeAndUnsbscribe(object sender, EventArgs e)
        {
            // Removes both subscriptions, including this handler itself, so later Applicability or
            // dispose broadcasts no longer reach this instance.
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.Applicability, UpdateFooter);
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, DisposeAndUnsbscribe);

        }
        #endregion IDisposable

    }
}
