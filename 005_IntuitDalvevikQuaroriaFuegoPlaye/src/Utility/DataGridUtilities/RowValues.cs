/*
 * Holds the values for one row of a data grid: text and a Style for up to nine columns, plus
 * binding strings and selected items for columns 2–7, and row-level actions, bold, footer and
 * visibility settings. Only IsFooter and Column1 raise PropertyChanged, so a bound grid sees later
 * changes to those two properties only. Every other setter just stores its value, and the grid
 * shows it only when the row is read again.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities
{
    public class RowValues : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Actions attached to the row. Null until a list is assigned.
        /// </summary>
        private List<IAction> myActionList = null;

        private bool myIsBold = false;
        private bool myIsFooter = false;
        private Visibility myActionVisibility;
        private Style myStyleBinding = null;
        private string myColumn1 = null;
        #endregion

        #region Constructor
        public RowValues()
        {
        }
        #endregion

        #region Properties

        public int RowNumber { get; set; }
      

        public List<IAction> ActionList
        {
            get
            {
                return myActionList;
            }
            set
            {
                myActionList = value;
            }
        }

        public bool IsBold
        {
            get { return myIsBold; }
            set { myIsBold = value; }
        }

        /// <summary>
        /// Raises PropertyChanged so the grid can restyle the row when it is turned into a footer
        /// or back.
        /// </summary>
        public bool IsFooter
        {
            get { return myIsFooter; }
            set { myIsFooter = value; OnPropertyChanged("IsFooter"); }
        }
        public Visibility ActionVisibility
        {
            get { return myActionVisibility; }
            set { myActionVisibility = value; }
        }

        public Style StyleBinding
        {
            get { return myStyleBinding; }
            set { myStyleBinding = value; }
        }
      
        public string BindingInformation { get; set; }

        /// <summary>
        /// The only column whose changes reach the grid after binding, through PropertyChanged.
        /// </summary>
        public string Column1
        {
            get { return myColumn1; }
            set { myColumn1 = value; OnPropertyChanged("Column1"); }
        }
        public Style Column1Style { get; set; }
        public string Column1Binding { get; set; }

        /// <summary>
        /// Columns 2–7 follow the same pattern: a displayed value, a Style, a binding string and a
        /// selected-item string. None of them raises change notifications.
        /// </summary>
        public string Column2 { get; set; }
        public Style Column2Style { get; set; }
        public string Column2Binding { get; set; }
        public string Column2SelectedItem { get; set; }

        public string Column3 { get; set; }
        public Style Column3Style { get; set; }
        public string Column3Binding { get; set; }
        public string Column3SelectedItem { get; set; }

        public string Column4 { get; set; }
        public Style Column4Style { get; set; }
        public string Column4Binding { get; set; }
        public string Column4SelectedItem { get; set; }

        public string Column5 { get; set; }
        public Style Column5Style { get; set; }
        public string Column5Binding { get; set; }
        public string Column5SelectedItem { get; set; }

        public string Column6 { get; set; }
        public Style Column6Style { get; set; }
        public string Column6Binding { get; set; }
        public string Column6SelectedItem { get; set; }

        public string Column7 { get; set; }
        public Style Column7Style { get; set; }
        public string Column7Binding { get; set; }
        public string Column7SelectedItem { get; set; }

        /// <summary>
        /// Columns 8 and 9 have only a value and a Style, with no binding or selected-item slots.
        /// </summary>
        public string Column8 { get; set; }
        public Style Column8Style { get; set; }

        public string Column9 { get; set; }
        public Style Column9Style { get; set; }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks for subscribers first, so raising the event with no listeners does nothing.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        List<GroupInfo> myGroups = new List<GroupInfo>();

        #endregion
    }
}
