/*
 * Fills one grid row object from a dynamic list of child assets, mapping each child in order to a
 * property named Column2, Column3 and so on. A child's value comes from the data manager through
 * its binding path, or else from its literal value. The value is written by reflection, and the
 * matching combo box selection is then updated.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using System.Windows.Resources;
using System.Reflection;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class TabularDataTemplateVM : DataGridBase, IAssetVisualTemplate
    {

        private void SetTabularData(dynamic items, IFieldCollectionAsset fieldCollectionAsset, Utility.DataGridUtilities.RowValues rowValues)
        {
            // A null or empty item list leaves rowValues unchanged.
            if (items == null || (items != null && items.Children().Count() <= 0))
                return;
            int fieldCount = 2;
            foreach (dynamic tabularDataAsset in items.Children())
            {
                // This returns instead of skipping, so a null child or a missing DataManager
                // leaves every later column unset.
                if (tabularDataAsset == null || (tabularDataAsset != null && DataManager == null))
                    return;
                try
                {                    
                    string property = "Column" + fieldCount;
                    string value = null;
                    if (tabularDataAsset["asset"] != null && tabularDataAsset["asset"]["binding"] != null)
                    {
                        string path = tabularDataAsset["asset"]["binding"].ToString();
                        if (path != null)
                        {
                            value = DataManager.GetDataValue(path);
                            SetDataValueResult ValidationResult = DataManager.FormatDataValue(path, value);
                            // When formatting reports failure, the raw bound value is kept.
                            if (ValidationResult.Status)
                                value = GetFormattedValue(ValidationResult);
                        }
                    }
                    else if (tabularDataAsset["asset"] != null && tabularDataAsset["asset"]["value"] != null)
                        value = tabularDataAsset["asset"]["value"].ToString();
                    // If rowValues has no property with this name, GetProperty gives null and the
                    // exception is logged below.
                    rowValues.GetType().GetProperty(property).SetValue(rowValues, value, null);
                    SetComboBoxSelectedItem(rowValues, fieldCount, property, value);
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("MultiInputFieldTemplateVM->AddInputFields  -- Failed to add a row to input table ->\n" + tabularDataAsset, e);
                }
                // The counter advances even after a logged failure, so later children keep their
                // column positions.
                fieldCount++;
            }
        }
    }
}
