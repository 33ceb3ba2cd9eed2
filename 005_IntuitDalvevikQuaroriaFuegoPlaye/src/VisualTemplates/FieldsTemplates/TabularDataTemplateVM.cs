/*
 * Grid view model that takes a tabular data asset, listens for two broadcaster events, and fills
 * its column and row collections from the asset's rows when that asset has any.
 */
namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;

    /// <summary>
    /// Data Grid Visual Template class
    /// </summary>
    public partial class TabularDataTemplateVM : DataGridBase, IAssetVisualTemplate
    {
        #region Members

        /// <summary>
        /// Stays null when the constructor receives a null asset.
        /// </summary>
        private ITabularDataAsset tabularDataAsset;
        private RelayCommand<object[]> myActionCommand;
        private bool myRepeatButtonVisibility = false;
        private RelayCommand<string> myRepeatData;
        /// <summary>
        /// Starts empty and is filled in place, so a bound grid sees the rows as they are added.
        /// </summary>
        private ObservableCollection<RowValues> myTabularDataList = new ObservableCollection<RowValues>();
        private ObservableCollection<DataGridColumn> myDataGridColumns = new ObservableCollection<DataGridColumn>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tabularDataAsset"> TabularDataAsset </param>
        public TabularDataTemplateVM(ITabularDataAsset tabularDataAsset, IDataManager datamanager, INavigationManager navManager)
            : base(tabularDataAsset, datamanager, navManager)
        {
            // A null asset still passes through the base constructor, but no events are subscribed
            // and no grid content is built.
            if (tabularDataAsset == null)
            {
                return;
            }

            // Applicability broadcasts lead to UpdateFooter.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.Applicability, this.UpdateFooter);

            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, this.DisposeAndUnsbscribe);

            this.tabularDataAsset = tabularDataAsset;
            // When Rows is null, the column and row collections stay empty and no footer is added.
            if (tabularDataAsset.Rows != null)
            {
                // The column definition is created first, and the footer is added only after the
                // rows.
                this.CreateColumnDefinition();
                this.AddColumns();
                this.AddRows();
                this.AddFooter();
            }
        }

        #endregion
    }
}
