/*
 * Holds one row of a multi-input field as a bindable view model: its row number as text, the
 * visual templates shown in the row, and the actions tied to it. Each setter stores the value
 * first and then raises a change notice under the property's name, so bound views refresh when a
 * property is replaced.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Fields.FieldTemplateViewModels
{
    public class MultiInputRowInfo : ViewModelBase
    {
        private string myRowNumber;
        /// <summary>
        /// Item adds and removes raise their own collection notices; only replacing the whole
        /// collection goes through the setter's notice.
        /// </summary>
        private ObservableCollection<IAssetVisualTemplate> myRowInformation;
        /// <summary>
        /// A plain list sends no notice when changed in place, so views only see a newly assigned
        /// list.
        /// </summary>
        private List<IAction> myRowActionList;
        /// <summary>
        /// Constructor
        /// </summary>
        public MultiInputRowInfo()
            : base(null, null)
        { }

        /// <summary>
        /// This property stores the row number.
        /// </summary>
        public string RowNumber
        {
            get
            {
                return myRowNumber;
            }
            set
            {
                myRowNumber = value;

                // The notice string must match the property name exactly, or bindings on RowNumber
                // will not refresh.
                base.OnPropertyChanged("RowNumber");
            }
        }

        /// <summary>
        /// This property stores the row information.
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> RowInformation
        {
            get
            {
                return myRowInformation;
            }
            set
            {
                myRowInformation = value;

                base.OnPropertyChanged("RowInformation");
            }
        }

        /// <summary>
        /// This property stores the row Action List
        /// </summary>
        public List<IAction> RowActionList 
        {
            get
            {
                return myRowActionList;
            }
            set
            {
                myRowActionList = value;
                base.OnPropertyChanged("RowActionList");
            }
        }        
    }
}
