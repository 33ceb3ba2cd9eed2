/*
 * Builds the view model for a data grid that shows a summary as rows of text values, with action
 * buttons on each row and an optional bold totals row. The constructor first turns the summary's
 * groups into an ordered list of column descriptions. It then fetches the row values from the data
 * manager and puts each row into a RowValues object, writing each value by position into a ColumnN
 * property. Finally it creates one WPF template column per description. Currency values are
 * rounded and sent through the data manager's formatter. Button clicks reach HandleAction through
 * ActionCommited, which makes the row's model current and then asks the navigation manager to run
 * the chosen action.
 */
using System;
using System.Windows;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using System.Collections.Generic;
using System.Windows.Data;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Converters;
using System.Windows.Documents;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    /// <summary>
    /// SummaryList supplies the grid's items and DataGridColumns its columns; both are filled in
    /// the constructor.
    /// </summary>
    public class SummaryInlineEditFieldTemplateVM : ViewModelBase, IAssetVisualTemplate
    {
        private DataGridRow _PrevSelecteedRow;
        /// <summary>
        /// Ordered column descriptions read by both the row builder and the grid-column builder.
        /// Text columns are named Column1, Column2 and so on, with each group's button columns
        /// placed after that group's values.
        /// </summary>
        private ObservableCollection<ColumnDataModel> columnDefinition = new ObservableCollection<ColumnDataModel>();
        private ISummary _summary;
        private object mySelectedItem;
        private ObservableCollection<object> mySummaryList;
        private ObservableCollection<DataGridColumn> myDataGridColumns = new ObservableCollection<DataGridColumn>();
        private ICommand myActionCommited;
        private RelayCommand<string> myActionCommand;

        public SummaryInlineEditFieldTemplateVM(ISummary summary, INavigationManager navManager, IDataManager dataManager, IGroupInfo groupInfo)
            : base(dataManager, navManager)
        {
            // _summary must be set before AddSummaryFields runs, because the row builder reads the
            // model UUIDs and totals from this field rather than from the parameter.
            _summary = summary;
            ActionCommited = new RelayCommand<Object>(HandleAction);
            // Column descriptions are built before the rows because both the currency check and
            // the grid-column builder look them up.
            CreateColumnDefinition(summary);
            AddSummaryFields(summary, groupInfo);
        }

        /// <summary>
        /// Accepts either a dictionary carrying ModelGUID and SelectedOperation, or a plain string
        /// that is taken directly as the action name.
        /// </summary>
        private void HandleAction(object obj)
        {
            var selectedOperation = obj as Dictionary<string, string>;
            if (selectedOperation != null)
            {
                // If a row has no model GUID, a message is shown and the method returns without
                // navigating.
                if (selectedOperation.ContainsKey("ModelGUID") && !string.IsNullOrEmpty(selectedOperation["ModelGUID"]))
                {
                    try
                    {
                        if (DataManager != null)
                        {
                            // The current model is set before navigating, so the action runs
                            // against the clicked row's model. If setting it fails, the error is
                            // shown and navigation is still attempted.
                            DataManager.SetCurrentModel(selectedOperation["ModelGUID"]);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    MessageBox.Show("Model GUID is missing for the row");
                    return;
                }
                // The operation to run comes from the same dictionary, under SelectedOperation.
                string actionParam = selectedOperation["SelectedOperation"];
                try
                {
                    NavigationManager.NavigateAction(actionParam);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
            else if (obj is string)
            {
                // A string parameter leaves the current model unchanged and goes straight to
                // navigation.
                var param = obj as string;
                if (NavigationManager != null)
                {
                    NavigationManager.NavigateAction(param);
                }
            }
        }
        /// <summary>
        /// Produces one text column for each value in each group, then one button column for each
        /// of that group's actions. For example, with groups of 2 and 3 values where only the first
        /// group has one action, the order is Column1, Column2, button, Column3, Column4, Column5.
        /// </summary>
        private void CreateColumnDefinition(ISummary summary)
        {
            if (summary == null || summary.Asset == null || summary.Asset.Values == null)
            {
                return;
            }
            // at counts text columns across all groups, so numbering continues from one group to
            // the next rather than restarting.
            int at = 1;
            foreach (var scv in summary.Asset.Values)
            {
                foreach (var sgv in scv.Asset.Values)
                {
                    string dataType = string.Empty;
                    if (sgv.Asset != null && sgv.Asset.Value != null && sgv.Asset.Value.Asset != null &&
                        sgv.Asset.Value.Asset.Modifiers != null && sgv.Asset.Value.Asset.Modifiers.Count > 0)
                    {
                        // Only the first modifier's value is kept. A value whose first modifier is
                        // currency gets JSONBinding currency, which the row builder checks.
                        dataType = sgv.Asset.Value.Asset.Modifiers[0].Value;
                    }
                    columnDefinition.Add(new ColumnDataModel()
                    {
                        ControlType = ControlType.TextBlock,
                        HeaderText = sgv.Asset.Label.Asset.Value,
                        BindingInformation = "Column" + at.ToString(),
                        JSONBinding = dataType
                    });
                    at++;
                }

                foreach (var sgAction in scv.Asset.Actions)
                {
                    if (sgAction != null)
                    {
                        // The button caption is the action's label text, or the action value when
                        // there is no label.
                        string binding = sgAction.Label != null && sgAction.Label.Asset != null ? sgAction.Label.Asset.Value : sgAction.Value;
                        // BindingInformation holds the action value. The button's
                        // command-parameter binding uses it as a property path and also as the
                        // fallback value.
                        columnDefinition.Add(new ColumnDataModel()
                        {
                            ControlType = ControlType.Button,
                            HeaderText = "",
                            BindingInformation = sgAction.Value,
                            NavigationActionVisibility = "ActionVisibility",
                            JSONBinding = binding
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing when the group has no Id. In that case SummaryList stays null and no grid
        /// columns are created.
        /// </summary>
        private void AddSummaryFields(ISummary summary, IGroupInfo groupInfo)
        {
            if (groupInfo.Id != null)
            {
                // Returns one inner list per row, each holding that row's values in text-column
                // order.
                IList<IList<string>> answerList = DataManager.GetSummaryDataValues(groupInfo.Summary.Asset.Binding, summary.Asset.ModelUUIDs, summary);
                List<object> tempList = CreateListOfEntries(answerList, groupInfo);
                SummaryList = new ObservableCollection<object>(tempList);
                AddListViewWithColumns(summary, tempList);
            }
        }
        /// <summary>
        /// Converts the raw value lists into RowValues objects, then appends a bold totals row when
        /// the summary defines totals.
        /// </summary>
        private List<object> CreateListOfEntries(IList<IList<string>> list, IGroupInfo groupInfo)
        {
            List<object> mylist = new List<object>();
            int count = 0;
            foreach (var internalList in list)
            {
                RowValues obj = new RowValues();
                for (int i = 0; i < internalList.Count; i++)
                {
                    Object value = internalList[i];
                    // Only columns whose first modifier was "currency" are rounded and formatted.
                    // The check uses the value column whose binding name matches the value's
                    // position, so button columns between groups do not shift it.
                    ColumnDataModel valueColumn = GetValueColumn(i);
                    if (valueColumn != null && valueColumn.JSONBinding == "currency")
                    {
                        double percentageDoubleVal;
                        // A value that parses as a number is rounded to two places first, so
                        // 1234.5678 becomes 1234.57. Text that does not parse reaches the
                        // formatter unchanged.
                        if (double.TryParse(value as string, out percentageDoubleVal))
                        {
                            value = Math.Round(percentageDoubleVal, 2).ToString();
                        }
                        // The formatted result replaces the value only when Status is true;
                        // otherwise the rounded or raw text is kept.
                        SetDataValueResult formatResult = DataManager.FormatRawValue(valueColumn.JSONBinding, (String)value);
                        if (formatResult.Status)
                        {
                            value = GetFormattedValue(formatResult);
                        }
                    }
                    // Value i is written by reflection to property Column(i+1), so RowValues needs
                    // such a property for every position the data manager returns.
                    obj.GetType().GetProperty("Column" + (i + 1).ToString()).SetValue(obj, value, null);
                }
                // Rows are paired with the summary's model UUIDs by position: the first row gets
                // the first UUID, so there must be at least as many UUIDs as rows.
                obj.BindingInformation = _summary.Asset.ModelUUIDs[count];
                mylist.Add(obj);
                count++;
            }
            if (_summary.Asset != null && _summary.Asset.Totals != null)
            {
                // The totals row hides its buttons through ActionVisibility, which every button
                // column binds to, and is marked bold.
                RowValues totalRow = new RowValues() { ActionVisibility = Visibility.Hidden, IsBold = true };
                // count is reused here as the fallback column number for totals whose rel has no
                // trailing digits.
                count = 1;
                foreach (var sgv in _summary.Asset.Totals.Asset.Values)
                {
                    string fieldValue = string.Empty;
                    if (sgv.Asset.Value != null && sgv.Asset.Value.Asset != null)
                    {
                        // The total's value expression is resolved through the data manager. Each
                        // format modifier then reformats the output of the one before it, in list
                        // order.
                        fieldValue = DataManager.Resolve(sgv.Asset.Value.Asset.Value);
                        if (sgv.Asset.Value.Asset.Modifiers != null && sgv.Asset.Value.Asset.Modifiers.Count > 0)
                        {
                            foreach (var modifier in sgv.Asset.Value.Asset.Modifiers)
                            {
                                if (modifier.Type == "format")
                                {
                                    SetDataValueResult formatResult = DataManager.FormatRawValue(modifier.Value, fieldValue);
                                    if (formatResult.Status)
                                    {
                                        fieldValue = GetFormattedValue(formatResult);
                                    }
                                }
                            }
                        }
                        // A total that resolves to blank text is skipped. Its cell stays empty and
                        // the fallback counter does not advance.
                        if (fieldValue != null && fieldValue.Trim() == string.Empty)
                        {
                            continue;
                        }
                    }
                    else if (sgv.Asset.Label != null && sgv.Asset.MetaData.Rel != null && sgv.Asset.MetaData.Rel == "summaryField1" &&
                            sgv.Asset.Label.Asset != null && !string.IsNullOrEmpty(sgv.Asset.Label.Asset.Value))
                    {
                        fieldValue = sgv.Asset.Label.Asset.Value;
                    }
                    if (sgv.Asset.MetaData != null && sgv.Asset.MetaData["rel"] != null)
                    {
                        string columnName = sgv.Asset.MetaData["rel"].ToString();
                        if (!string.IsNullOrEmpty(columnName))
                        {
                            // The trailing digits of rel pick the column, so summaryField3 writes
                            // to Column3. A rel with no digits takes the next counter value: the
                            // first such total goes to Column2, the next to Column3.
                            string startValue = Regex.Match(columnName, @"\d+$").Value;
                            if (String.IsNullOrEmpty(startValue))
                            {
                                count++;
                                startValue = count.ToString();
                            }
                            totalRow.GetType().GetProperty("Column" + startValue).SetValue(totalRow, fieldValue, null);
                        }
                    }
                }                
                // The totals row is appended after all data rows.
                mylist.Add(totalRow);
            }
            return mylist;
        }
        /// <summary>
        /// Finds the text column named Column(index+1), skipping button columns. Returns null when
        /// no text column has that name, and the caller then stores the value without currency
        /// formatting.
        /// </summary>
        private ColumnDataModel GetValueColumn(int index)
        {
            string name = "Column" + (index + 1).ToString();
            foreach (var column in columnDefinition)
            {
                if (column.ControlType == ControlType.TextBlock && column.BindingInformation == name)
                {
                    return column;
                }
            }
            return null;
        }
        /// <summary>
        /// Deserializes the formatter's JSON content with the registered IJsonSerializer and
        /// returns its value field as text. A null result or a missing value field gives an empty
        /// string.
        /// </summary>
        private String GetFormattedValue(SetDataValueResult result)
        {
            var serializer = Ioc.Resolve<IJsonSerializer>();
            dynamic resultObject = serializer.DeserializeInto(null, result.Content);
            string finalValue = string.Empty;
            if (resultObject != null)
            {
                if (resultObject["value"] != null)
                {
                    return resultObject["value"].ToString();
                }
            }
            return finalValue;
        }
        /// <summary>
        /// Returns the summary's first action, or a new empty Action when the summary has none, so
        /// readers never receive null.
        /// </summary>
        public IAction AddAction
        {
            get
            {
                if (_summary != null && _summary.Asset != null && _summary.Asset.Actions != null && (_summary.Asset.Actions.Count > 0))
                {
                    return _summary.Asset.Actions[0];
                }
                return new Model.Action();
            }
        }
        public object SelectedItem
        {
            get
            {
                return mySelectedItem;
            }
        }
        /// <summary>
        /// Assigned by AddSummaryFields; remains null when the group has no Id.
        /// </summary>
        public ObservableCollection<object> SummaryList
        {
            get
            {
                return mySummaryList;
            }
            set
            {
                mySummaryList = (ObservableCollection<object>)value;
            }
        }
        public ObservableCollection<DataGridColumn> DataGridColumns
        {
            get
            {
                return myDataGridColumns;
            }
        }
        /// <summary>
        /// Every button cell binds to this through its ancestor DataGrid. The constructor sets it
        /// to run HandleAction.
        /// </summary>
        public ICommand ActionCommited
        {
            get
            {
                return myActionCommited;
            }
            set
            {
                myActionCommited = value;
            }
        }
        /// <summary>
        /// Created on first read and reused afterwards. Its string parameter goes to ExecuteAction,
        /// which navigates without changing the current model.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>(o => ExecuteAction(o));
                }
                return myActionCommand;
            }
        }
        /// <summary>
        /// Does nothing when there is no navigation manager. Derived classes can override it to
        /// change how the string command navigates.
        /// </summary>
        protected virtual void ExecuteAction(string param)
        {
            if (NavigationManager != null)
            {
                NavigationManager.NavigateAction(param);
            }
        }
        /// <summary>
        /// Creates one DataGridTemplateColumn per column description, in the same order, so buttons
        /// appear right after their group's text columns.
        /// </summary>
        private void AddListViewWithColumns(ISummary summary, List<object> list)
        {
            foreach (var column in columnDefinition)
            {
                FrameworkElementFactory factoryControl = null;
                switch (column.ControlType)
                {
                    case ControlType.Button:
                        DataTemplate template = new DataTemplate();
                        factoryControl = new FrameworkElementFactory(typeof(Button));
                        factoryControl.SetValue(ContentControl.ContentProperty, column.JSONBinding);
                        // The cell's DataContext is the row, so the command is read from the
                        // DataContext of the nearest DataGrid ancestor, which is expected to be
                        // this view model.
                        Binding newBinding = new Binding("DataContext.ActionCommited");
                        newBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(System.Windows.Controls.DataGrid), 1);
                        factoryControl.SetValue(Button.CommandProperty, newBinding);
                        MultiValueConverterConverter myConverter = new MultiValueConverterConverter();
                        MultiBinding multiBinding = new MultiBinding();
                        multiBinding.Converter = myConverter;
                        Style style = null;
                        if (Application.Current != null && Application.Current.Resources != null)
                        {
                            // If the resource is missing, style is null and the button gets no
                            // explicit style.
                            style = Application.Current.Resources["interviewMcuiButtonStyle"] as Style;
                        }
                        factoryControl.SetValue(Button.StyleProperty, style);                        
                        // The converter combines two values: the whole row, from a binding with no
                        // path, and the row property named by the action value. If the row has no
                        // such property, the fallback supplies the action value itself.
                        multiBinding.Bindings.Add(new Binding());
                        multiBinding.Bindings.Add(new Binding(column.BindingInformation) { FallbackValue = column.BindingInformation });
                        multiBinding.NotifyOnSourceUpdated = true;
                        factoryControl.SetValue(Button.CommandParameterProperty, multiBinding);
                        factoryControl.SetValue(Button.MarginProperty, new Thickness(5, 0, 5, 5));
                        // Visibility follows the row's ActionVisibility, so the totals row shows
                        // no buttons.
                        factoryControl.SetBinding(Button.VisibilityProperty, new Binding(column.NavigationActionVisibility));
                        factoryControl.SetValue(Button.HeightProperty, 30.0);
                        template.VisualTree = factoryControl;
                        // Button columns have no header and size to their content, with a minimum
                        // width of 100.
                        DataGridColumns.Add(new DataGridTemplateColumn()
                        {
                            CellTemplate = template,
                            Width = new DataGridLength(1, DataGridLengthUnitType.Auto),
                            MinWidth = 100
                        });
                        break;
                    case ControlType.TextBlock:
                        DataTemplate parent = new DataTemplate();
                        factoryControl = new FrameworkElementFactory(typeof(TextBlock));
                        // The text binds to the row's ColumnN property named in the column
                        // description.
                        factoryControl.SetValue(TextBlock.TextProperty, new Binding(column.BindingInformation));
                        factoryControl.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
                        parent.VisualTree = factoryControl;
                        // Text columns share the remaining width equally through star sizing, each
                        // at least 100 wide, and show the group value's label as the header.
                        if(this.DataGridColumns !=null)                            
                        this.DataGridColumns.Add(new DataGridTemplateColumn()
                        {
                            CellTemplate = parent,
                            Header = column.HeaderText,
                            Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                            MinWidth = 100
                        });
                        break;

                }
            }
        }
        /// <summary>
        /// Identifies this view model as the SummaryInlineEdit template type.
        /// </summary>
        public Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model.AssetTemplateTypes Type
        {
            get
            {
                return AssetTemplateTypes.SummaryInlineEdit;
            }
        }
    }
}
