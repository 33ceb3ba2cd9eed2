/*
 * Builds the grid's column definitions from the tabular data asset. A first text column bound to
 * "Column1" is headed by the header's label value. Then one column is added for each value in the
 * first row, headed by the header value at the same position, and each is handed to
 * UpdateColumnDefinition with a column number starting at 2.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using System.Linq;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public partial class TabularDataTemplateVM : DataGridBase, IAssetVisualTemplate
    {
        #region CreateColumnDefinition
        /// <summary>
        /// Create ColumnDefinition.
        /// </summary>
        private void CreateColumnDefinition()
        {
            // Without an asset no columns are added, and ColumnDefinition is left as it was.
            if (this.tabularDataAsset == null)
            {
                return;
            }

            string headerText = string.Empty;
            // A null anywhere along the header label path leaves the first column's header empty.
            if (this.tabularDataAsset.Header != null
                && this.tabularDataAsset.Header.Asset != null
                && this.tabularDataAsset.Header.Asset.Label != null
                && this.tabularDataAsset.Header.Asset.Label.Asset != null)
            {
                headerText = this.tabularDataAsset.Header.Asset.Label.Asset["value"];
            }

            this.ColumnDefinition.Add(new Utility.DataGridUtilities.ColumnDataModel { ControlType = Utility.DataGridUtilities.ControlType.TextBlock, HeaderText = headerText, BindingInformation = "Column1" });
            //Skipping col1 which is for Row Header, That's why col <- 2
            int col = 2;
            // Only the first row decides how many further columns are made; with no rows only the
            // first column exists.
            if (this.tabularDataAsset.Rows != null && this.tabularDataAsset.Rows.Any() && this.tabularDataAsset.Rows.First().Asset != null)
            {
                var rowHeader = this.tabularDataAsset.Rows.First().Asset.Values;
                if (rowHeader != null)
                {
                    foreach (var row in rowHeader)
                    {
                        headerText = string.Empty;
                        if (this.tabularDataAsset.Header != null && this.tabularDataAsset.Header.Asset != null)
                        {
                            if (this.tabularDataAsset.Header.Asset.Values != null)
                            {
                                var header = this.tabularDataAsset.Header.Asset.Values;
                                // Header values match by position: column 2 uses header[0] and
                                // column 3 uses header[1]. A header with too few values leaves the
                                // text empty.
                                if (header != null && header.Count > col - 2)
                                {
                                    var headerCell = header[col - 2];
                                    if (headerCell != null)
                                    {
                                        headerText = headerCell["asset"]["value"].ToString();
                                    }
                                }
                            }
                        }
                        // The cell's "asset" entry is passed as text along with the header text
                        // and the column number.
                        string data = row["asset"].ToString();
                        UpdateColumnDefinition(headerText, col, data);
                        col++;
                    }
                }
            }
        }
        #endregion
    }
}
