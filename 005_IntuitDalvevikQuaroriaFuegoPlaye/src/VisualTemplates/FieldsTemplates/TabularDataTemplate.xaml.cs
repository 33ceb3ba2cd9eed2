/*
 * Fills one table row's values from JSON: SetBindings deserializes a row description and writes
 * each cell's binding path to the row's numbered ColumnNBinding property by reflection.
 * SetComboBoxSelectedItem writes a value to the row's SelectedItem property for a column, keeping
 * it only when it matches one of that column's choices. Both rely on the ColumnDefinition,
 * DataManager and Ioc members of the base class.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
using System;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class TabularDataTemplateVM : DataGridBase, IAssetVisualTemplate
    {
        #region Functions
        /// <summary>
        /// Sets the selected item of a combo box column, clearing it when the value is not one of the column's choices
        /// </summary>
        private void SetComboBoxSelectedItem(RowValues rowValues, int columnNum, string columnNamefromJSONBinding, string propertyValue)
        {
            // columnNum is 1-based, so Count >= columnNum keeps the index columnNum - 1 in range
            // for any columnNum of 1 or more.
            if (ColumnDefinition != null && (ColumnDefinition.Count >= columnNum) && ColumnDefinition[columnNum - 1].Choices != null)
            {
                bool valueexists = false;
                foreach (IChoice Choice in ColumnDefinition[columnNum - 1].Choices)
                {
                    // The match is an exact, case-sensitive string comparison against each
                    // choice's Value.
                    if (propertyValue == Choice.Value)
                    {
                        valueexists = true;
                        break;
                    }
                }

                //If value is not present in choices
                if (!valueexists)
                {
                    propertyValue = string.Empty;
                }

                // Rows without a property named column name plus "SelectedItem" are left
                // unchanged.
                if (rowValues.GetType().GetProperty(columnNamefromJSONBinding + "SelectedItem") != null)
                {
                    rowValues.GetType().GetProperty(columnNamefromJSONBinding + "SelectedItem").SetValue(rowValues, propertyValue, null);
                }
            }
        }

        /// <summary>
        /// This function is used to set the column bindings of a row
        /// </summary>
        private void SetBindings(RowValues rowValues, dynamic values)
        {
            IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();

            dynamic temp = serializer.DeserializeInto(null, values.ToString());

            // Numbering starts at 2, so the first JSON child maps to Column2Binding.
            int columnNum = 2;


            foreach (dynamic t in temp.Children())
            {
                dynamic isAsset = t["asset"];

                if (isAsset != null && isAsset["binding"] != null)
                {


                    dynamic binding = isAsset["binding"].ToString();
                    // The row type must expose a ColumnNBinding property for each child position
                    // that has a binding, or GetProperty returns null here.
                    rowValues.GetType().GetProperty("Column" + columnNum.ToString() + "Binding").SetValue(rowValues, binding, null);

                    // Only the first bound column seeds an empty entry in the data store when its
                    // value is missing or empty.
                    if (columnNum == 2)
                    {
                        if (string.IsNullOrEmpty(DataManager.GetDataValue(binding)))
                        {
                            DataManager.SetDataValue(binding, string.Empty);
                        }
                    }
                }
                
                // The counter advances for every child, bound or not. With three children where
                // only the second lacks an asset, Column2Binding and Column4Binding are set and
                // Column3Binding is skipped.
                columnNum++;
            }
        }
               #endregion


    }
}
