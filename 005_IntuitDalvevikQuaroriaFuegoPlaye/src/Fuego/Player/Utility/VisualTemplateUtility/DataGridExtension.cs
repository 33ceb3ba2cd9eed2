/*
 * Mirrors an ObservableCollection of DataGridColumn objects into a DataGrid's Columns. Setting the
 * attached Columns property copies the collection into the grid. It also subscribes a handler that
 * replays later adds, removes and resets. The handler is kept in a private attached property, so
 * the next change of Columns can unsubscribe it from the old collection first.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Fuego.Player.Utility.VisualTemplateUtility
{
    public static class DataGridExtension
    {
        public static readonly DependencyProperty ColumnsProperty =
          DependencyProperty.RegisterAttached("Columns",
                                              typeof(ObservableCollection<DataGridColumn>),
                                              typeof(DataGridExtension),
                                              new UIPropertyMetadata(new ObservableCollection<DataGridColumn>(),
                                                                     OnDataGridColumnsPropertyChanged));
        /// <summary>
        /// Holds, per grid, the handler subscribed to the current columns collection, so it can be
        /// detached when Columns is replaced. It is written only by the change callback.
        /// </summary>
        private static readonly DependencyProperty ColumnsHandlerProperty =
          DependencyProperty.RegisterAttached("ColumnsHandler",
                                              typeof(NotifyCollectionChangedEventHandler),
                                              typeof(DataGridExtension),
                                              new PropertyMetadata(null));

        public static ObservableCollection<DataGridColumn> GetColumns(DependencyObject obj)
        {
            return (ObservableCollection<DataGridColumn>)obj.GetValue(ColumnsProperty);
        }

        public static void SetColumns(DependencyObject obj, ObservableCollection<DataGridColumn> value)
        {
            obj.SetValue(ColumnsProperty, value);
        }

        static void OnDataGridColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This is an exact type check, so a subclass of DataGrid is skipped just like any
            // other element.
            if (d.GetType() != typeof(DataGrid))
                return;
            DataGrid myGrid = d as DataGrid;
            ObservableCollection<DataGridColumn> columns = (ObservableCollection<DataGridColumn>)e.NewValue;
            ObservableCollection<DataGridColumn> oldColumns = e.OldValue as ObservableCollection<DataGridColumn>;
            NotifyCollectionChangedEventHandler oldHandler = (NotifyCollectionChangedEventHandler)d.GetValue(ColumnsHandlerProperty);
            // The handler is detached before anything else so the previous collection stops
            // driving this grid. This also happens when the new value is null, and in that case
            // the grid keeps its current columns but is no longer linked to any collection.
            if (oldColumns != null && oldHandler != null)
                oldColumns.CollectionChanged -= oldHandler;
            d.SetValue(ColumnsHandlerProperty, null);
            if (columns == null)
                return;
            if (myGrid == null)
                return;
            if (myGrid.Columns == null)
                return;

            myGrid.Columns.Clear();
            if (columns.Count > 0)
            {
                foreach (DataGridColumn element in columns)
                {
                    myGrid.Columns.Add(element);
                }
            }
            // The lambda captures this grid and this collection. Move is ignored, so reordering
            // the source does not reorder the grid, and Reset rebuilds the grid from the
            // collection. Added columns are always appended at the end whatever their index. For
            // Replace, NewItems and OldItems are both set, so the new column is appended before
            // the old one is removed, and it lands last rather than in the old slot.
            NotifyCollectionChangedEventHandler handler = (sender, args) =>
            {
                if (args.Action == NotifyCollectionChangedAction.Move)
                    return;
                if (args.Action == NotifyCollectionChangedAction.Reset)
                {
                    myGrid.Columns.Clear();
                    foreach (DataGridColumn element in columns)
                    {
                        myGrid.Columns.Add(element);
                    }
                    return;
                }
                if (args.NewItems != null)
                {
                    foreach (DataGridColumn element in args.NewItems.Cast<DataGridColumn>())
                    {
                        myGrid.Columns.Add(element);
                    }
                }
                if (args.OldItems != null)
                {
                    foreach (DataGridColumn element in args.OldItems.Cast<DataGridColumn>())
                    {
                        myGrid.Columns.Remove(element);
                    }
                }
            };
            columns.CollectionChanged += handler;
            d.SetValue(ColumnsHandlerProperty, handler);
        }
    }
}
