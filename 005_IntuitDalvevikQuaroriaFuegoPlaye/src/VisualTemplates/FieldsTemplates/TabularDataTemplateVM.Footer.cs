/*
 * Builds one footer row for the tabular grid from the bound asset's footer and appends it to
 * TabularDataList. The footer label fills Column1, taken either from a "collection" of text assets
 * or from a plain "value". Each footer value is resolved through DataManager, rounded to two
 * decimals when it is numeric, and optionally formatted by a "format" modifier. It is then written
 * by reflection into Column2, Column3 and so on, and the row is passed to SetStyle before it is
 * added.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class TabularDataTemplateVM : DataGridBase, IAssetVisualTemplate
    {
        private void AddFooter()
        {
            // With no asset bound, or with no footer asset, nothing is added.
            if (tabularDataAsset == null)
                return;

            IFooter footer = tabularDataAsset.Footer;
            if (footer != null && footer.Asset != null)
            {
                RowValues row = new RowValues { IsFooter = true };
                if (footer.Asset.Label != null && footer.Asset.Label.Asset != null)
                {
                    dynamic value = footer.Asset.Label.Asset;

                    if (value != null)
                    {
                        // The label asset is read dynamically, so it is treated as a "collection"
                        // only when its "type" is exactly that string.
                        if (value["type"] != null && value["type"].ToString() == "collection")
                        {
                            // Each applicable label overwrites Column1, so the last applicable
                            // item in the collection wins.
                            foreach (var item in value["values"])
                            {
                                if (item["asset"] != null)
                                {
                                    var serializer = Ioc.Resolve<IJsonSerializer>();
                                    IResultTextAsset label = serializer.DeserializeInto(typeof(IResultTextAsset), item["asset"].ToString());
                                    // Applicability must hold boolean text such as "true" or
                                    // "False", because any other text makes bool.Parse throw.
                                    if (label != null && bool.Parse(label.Applicability))
                                    {
                                        row.Column1 = ((ITextAsset)label).Value;
                                    }
                                }
                            }
                        }
                        else
                        {
                            row.Column1 = value["value"].ToString();
                        }
                    }
                }

                dynamic values = footer.Asset.Values;
                if (values != null && values.Count > 0)
                {
                    // Column1 holds the label, so footer values start at Column2.
                    int propertyId = 2;
                    foreach (var asset in values)
                    {
                        dynamic val = asset["asset"];
                        if (val != null && val["_value"] != null)
                        {
                            var dm = DataManager.Resolve(val["_value"].ToString());
                            double result;
                            if (double.TryParse(dm, out result))
                            {
                                // A resolved value of "3.14159" becomes "3.14", while non-numeric
                                // text is kept as resolved. ToString uses the current culture.
                                dm = Math.Round(result, 2).ToString();
                            }

                            if (val["modifiers"] != null && val["modifiers"].Count > 0)
                            {
                                // Only the first modifier is checked, and it is applied only when
                                // its type is "format".
                                var modifier = val["modifiers"][0];
                                if (modifier != null && modifier["type"] != null && modifier["type"].ToString() == "format")
                                {
                                    if (modifier["value"] != null)
                                    {
                                        var formatted = DataManager.FormatRawValue(modifier["value"].ToString(), dm);
                                        if (formatted.Status)
                                        {
                                            dm = GetFormattedValue(formatted);
                                        }
                                    }
                                }
                            }
                            // RowValues must expose a matching ColumnN property for every value
                            // position, because otherwise GetProperty returns null and SetValue
                            // throws.
                            row.GetType().GetProperty("Column" + propertyId.ToString()).SetValue(row, dm, null);
                        }

                        // The counter advances even for entries without "_value", which leaves
                        // that column empty and keeps the later values aligned with their columns.
                        propertyId = propertyId + 1;
                    }
                }
                SetStyle(row, false);
                TabularDataList.Add(row);
            }
        }
    }
}
