using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// A ListView whose items sort by the grid column whose header is clicked, reversing on a
    /// second click. A column sorts by its DisplayMemberBinding path, or else by its header text.
    /// </summary>
    public class SortableListView : ListView
    {
        private readonly ColumnSortState mySort = new ColumnSortState();

        public SortableListView()
        {
            AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnHeaderClick));
        }

        private void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header == null || header.Column == null)
            {
                return;
            }
            Binding binding = header.Column.DisplayMemberBinding as Binding;
            string property = binding != null && binding.Path != null ? binding.Path.Path : header.Column.Header as string;
            if (string.IsNullOrEmpty(property))
            {
                return;
            }
            ListSortDirection direction = mySort.Click(property);
            Items.SortDescriptions.Clear();
            Items.SortDescriptions.Add(new SortDescription(property, direction));
            Items.Refresh();
        }
    }
}
