using System.ComponentModel;

namespace Intuit.Dalvevik.Map.UI
{
    /// <summary>
    /// The sort of a list by its clicked column: a newly clicked column sorts ascending, the same
    /// column clicked again reverses the order.
    /// </summary>
    internal class ColumnSortState
    {
        public string Property { get; private set; }

        public ListSortDirection Direction { get; private set; }

        /// <summary>
        /// Takes a click on the column of property; answers the direction to sort it in.
        /// </summary>
        public ListSortDirection Click(string property)
        {
            Direction = property == Property && Direction == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            Property = property;
            return Direction;
        }
    }
}
