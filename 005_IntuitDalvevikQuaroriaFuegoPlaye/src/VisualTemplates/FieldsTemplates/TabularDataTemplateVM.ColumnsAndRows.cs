/*
 * Builds a data grid from a tabular asset. AddColumns turns each column definition into a template
 * column whose cell content depends on its control type. AddRows turns each row asset into a
 * RowValues object holding the label, cell values and row actions, applies style and bindings to
 * it, and appends it to TabularDataList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
using FrameworkElement = System.Windows.FrameworkElement;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
	public partial class TabularDataTemplateVM : DataGridBase, IAssetVisualTemplate
	{
		#region Private Methods  

		private void AddColumns()
		{
			// If either collection is missing, no columns are added.
			if (ColumnDefinition == null || DataGridColumns == null)
			{
				return;
			}
			for (int i = 0; i < ColumnDefinition.Count; i++)
			{
				var fieldCollectionColumn = ColumnDefinition[i];

				FrameworkElementFactory element = null;
				DataTemplate cellTemplate = new DataTemplate();
 
				switch (fieldCollectionColumn.ControlType)
				{
					case ControlType.TextBlock:
						element = GetTextBlockElement(fieldCollectionColumn);
						// The shared text style is applied only when an application is running and
						// the resource is a Style; otherwise the default look stays.
						if (Application.Current != null)
						{
							Style style = Application.Current.Resources["tabularDataTextBlockStyle"] as Style;
							if (style != null)
							{
								element.SetValue(FrameworkElement.StyleProperty, style);
							}
						}
						// The first column is left-aligned and all later ones are centred, so i =
						// 0 gives Left and i = 2 gives Center.
						element.SetValue(FrameworkElement.HorizontalAlignmentProperty,
							 i > 0 ? HorizontalAlignment.Center : HorizontalAlignment.Left);
						
						cellTemplate.VisualTree = element;
						 
						// Text block columns size to their content but never narrower than 150.
						DataGridColumns.Add(new DataGridTemplateColumn
						{
							CellTemplate = cellTemplate,
							Header = fieldCollectionColumn.HeaderText,
							Width = new DataGridLength(1, DataGridLengthUnitType.Auto),
							MinWidth = 150

						});
						break;
					case ControlType.TextBox:
						// Text box columns share the remaining width proportionally.
						cellTemplate.VisualTree = GetTextBoxElement(fieldCollectionColumn);
						DataGridColumns.Add(new DataGridTemplateColumn
						{
							CellTemplate = cellTemplate,
							Header = fieldCollectionColumn.HeaderText,
							Width = new DataGridLength(1, DataGridLengthUnitType.Star),
						});
						break;

					case ControlType.ComboBox:
						// The combo box helper returns a whole template, replacing the empty one
						// created above; these columns are capped at 270 wide. Control types not
						// matched here add no column.
						cellTemplate = GetComboBoxElement(fieldCollectionColumn);
						DataGridColumns.Add(new DataGridTemplateColumn
						{
							CellTemplate = cellTemplate,
							Header = fieldCollectionColumn.HeaderText,
							MaxWidth = 270,
							Width = new DataGridLength(1, DataGridLengthUnitType.Star),
						});
						break;

				}
			}
		}
		 
		private void AddRows()
		{
			List<IRow> rows = tabularDataAsset.Rows;
			if (rows != null)
			{
				for (int index = 0; index < rows.Count; index++)
				{
					// Counting starts at 2 because Column1 holds the row label.
					int columnNumber = 2;
					IRow row = rows[index];
					IFieldCollectionAsset fieldCollectionAsset = row.Asset;
					if (fieldCollectionAsset != null)
					{
						List<IAction> actions = null;
						if (tabularDataAsset != null && tabularDataAsset.Rows != null && tabularDataAsset.Rows.Count > 0 && tabularDataAsset.Rows[index].Asset != null)
						{
							if (tabularDataAsset.Rows[index].Asset.Actions != null)
							{
								// Each action records its row index.
								foreach (IAction action in tabularDataAsset.Rows[index].Asset.Actions)
								{
									action.RowNumber = index;
								}
								actions = tabularDataAsset.Rows[index].Asset.Actions;
							}

						}

						RowValues dataRow = new RowValues()
						{
							ActionList = actions
						};

						if (fieldCollectionAsset.Label != null && fieldCollectionAsset.Label.Asset["value"] != null)
						{
							dataRow.Column1 = fieldCollectionAsset.Label.Asset["value"].ToString();
						}

						if (fieldCollectionAsset.Values!=null)
						{
							SetTabularData(fieldCollectionAsset.Values, fieldCollectionAsset, dataRow);
							// This flag is overwritten for every row with an asset, so the last
							// such row decides its value.
							RepeatButtonVisibility = true;    
						}
						else
						{
							RepeatButtonVisibility = false;
							IEnumerable cells = row.Asset.Values ?? new object[0];
							foreach (dynamic cell in cells)
							{
								if (cell["asset"] != null)
								{
									// The property name comes from the counter, so the third cell
									// goes to Column4. Cells without an asset still advance the
									// counter.
									PropertyInfo propertyInfo = dataRow.GetType().GetProperty("Column" + columnNumber);
									propertyInfo.SetValue(dataRow, cell["asset"]["value"], null);
								}
								columnNumber = columnNumber + 1;
							}
						}

						SetStyle(dataRow, true);
						SetBindings(dataRow,fieldCollectionAsset.Values);
						TabularDataList.Add(dataRow);
					}
				}
			}
		}

#endregion  Private Methods 
		 }   
}  
