/*
 * Turns a data-grid asset into WPF cell templates and the values around the grid: its label views
 * and its outer margin. UpdateColumnDefinition is called once per column and adds a
 * ColumnDataModel whose binding paths all derive from the column number. The Get*Element methods
 * then read one such model and build a text block, text box, combo box or button for its cells.
 * Editing flows back through two event handlers. Focusing a text box stores its input-binding key
 * in the shared binding field that the Binding property exposes. Changing a combo box selection is
 * passed to a ComboBoxFieldEditingBehavior together with the DataManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Interactivity;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Config;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Converters;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Assets;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates.Fields.Behavior;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.AssetsTemplates;
using ControlType = Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities.ControlType;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public class DataGridBase : AssetTemplateBaseVM, IInputBinding
    {
        #region private members
        /// <summary>
        /// Shown as the first combo box entry, paired with an empty value, so a cell with no chosen
        /// value still has an item to show.
        /// </summary>
        private const string defaultSelectionText = "Select...";

        /// <summary>
        /// Same asset given to the base constructor, kept with its typed interface so the label and
        /// margin code can read Label, Type and ParentAssetStack.
        /// </summary>
        private IDataGridAsset dataGridAsset;
        /// <summary>
        /// Input-binding key of the text box that last got focus; read and written through the
        /// Binding property.
        /// </summary>
        private string binding;
        #endregion

        #region Public
        /// <summary>
        /// One entry per call to UpdateColumnDefinition that had a non-null asset, in call order.
        /// </summary>
        public ObservableCollection<ColumnDataModel> ColumnDefinition = new ObservableCollection<ColumnDataModel>();
        /// <summary>
        /// The DataGridColumns property returns this same instance, so columns added through it are
        /// stored here.
        /// </summary>
        private ObservableCollection<DataGridColumn> myDataGridColumns = new ObservableCollection<DataGridColumn>();
        #endregion

        public DataGridBase(IDataGridAsset asset, IDataManager dataManager, INavigationManager navManager)
            : base(dataManager, navManager, asset)
        {
            dataGridAsset = asset;
        }

        /// <summary>
        /// ctrlType and choices keep the caller's values unless the asset's type is recognized. If
        /// no JSON serializer resolves, or the type is anything other than input, text or choice,
        /// the column stays a TextBlock. The type is lowercased first, so "Choice" and "CHOICE"
        /// both give a ComboBox.
        /// </summary>
        private void SetControlType(dynamic asset, ref ControlType ctrlType, ref List<IChoice> choices)
        {
            IJsonSerializer jsonSerializer = Ioc.Resolve<IJsonSerializer>();
            if (jsonSerializer == null)
            {
                Logger.Instance().Error("AssetVMSelectorFactory->GetASsetVM(): Failed to find JSON serializer");
                return;
            }

            switch ((string)asset["type"].ToString().ToLower())
            {
                case "input":
                    ctrlType = ControlType.TextBox;
                    break;
                case "text":
                    ctrlType = ControlType.TextBlock;
                    break;
                case "choice":
                    ctrlType = ControlType.ComboBox;
                    // For a choice, the whole column asset is deserialized again as a choice
                    // asset, and only its Choices list is kept.
                    IChoiceAsset choiceAsset =  jsonSerializer.DeserializeInto(typeof(IChoiceAsset), asset.ToString());
                    choices = (choiceAsset as IChoiceAsset).Choices;                   
                    break;                
            }
        }

        /// <summary>
        /// A null stringasset adds nothing. Otherwise every binding path is built from dataColumn:
        /// with dataColumn 2, the cell binds to "Column2", its input key to "Column2Binding", its
        /// selected value to "Column2SelectedItem" and its style to "Column2Style". Row objects
        /// must expose properties of those names for the cells to bind.
        /// </summary>
        public void UpdateColumnDefinition(string headerText, int dataColumn, string stringasset)
        {
            if (stringasset != null)
            {                
                IJsonSerializer jsonSerializer = Ioc.Resolve<IJsonSerializer>();
                dynamic asset = jsonSerializer.DeserializeInto(null, stringasset);
                ControlType ctrltype = ControlType.TextBlock;
                string json = string.Empty;
                List<IChoice> choices = new List<IChoice>();

                // JSONBinding stays empty when the asset has no binding entry. GetButtonElement
                // shows this text as the button content.
                if (asset["binding"] != null)
                {
                    json = asset["binding"].ToString();
                }
                SetControlType(asset, ref ctrltype, ref choices);

                ColumnDefinition.Add(new ColumnDataModel()
                {
                    ControlType = ctrltype,
                    HeaderText = headerText,
                    BindingInformation = "Column" + dataColumn.ToString(),
                    JSONBinding = json,
                    InputBinding = "Column" + dataColumn.ToString() + "Binding",
                    SelectedItem = "Column" + dataColumn.ToString() + "SelectedItem",
                    StyleBinding = "Column" + dataColumn.ToString() + "Style",
                    Choices = choices
                });
             }
        }

        /// <summary>
        /// Read-only cell bound one way to the column's value. The control is disabled and
        /// right-aligned, and it takes the application's interviewTextBlockStyle when an
        /// application exists and the resource is a Style.
        /// </summary>
        public FrameworkElementFactory GetTextBlockElement(ColumnDataModel item)
        {
            FrameworkElementFactory factory = null;
            factory = new FrameworkElementFactory(typeof(TextBlock));            
            factory.SetValue(TextBlock.TextProperty, new Binding(item.BindingInformation));
            factory.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            factory.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            factory.SetValue(TextBlock.IsEnabledProperty, false);
            if (Application.Current != null)
            {
                var found = Application.Current.Resources["interviewTextBlockStyle"] as Style;
                if (found != null)
                {
                    factory.SetValue(TextBlock.StyleProperty, found);
                }
            }
            return factory;
        }

        public FrameworkElementFactory GetTextBoxElement(ColumnDataModel item)
        {
            FrameworkElementFactory factory = null;
            factory = new FrameworkElementFactory(typeof(TextBox));
            // TwoWay with PropertyChanged pushes every keystroke to the row's ColumnN property,
            // not only when focus leaves.
            var textBinding = new Binding(item.BindingInformation);
            textBinding.Mode = BindingMode.TwoWay;
            textBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            factory.SetValue(TextBox.TextProperty, textBinding);
            // Tag carries the column's input-binding key. TextBox_GotFocus reads it to learn which
            // field is being edited.
            factory.SetValue(FrameworkElement.TagProperty, new Binding(item.InputBinding) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            factory.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus));            
            factory.SetValue(Control.MarginProperty, new Thickness(0, 8, 8, 5));
            factory.SetValue(Control.FontSizeProperty, 16.0);
            // Style comes from the row's ColumnNStyle property, so each row can style its own
            // cell.
            factory.SetValue(TextBox.StyleProperty, new Binding(item.StyleBinding) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            return factory;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {            
            var tb = sender as TextBox;
            if(tb != null)
            {
                if (tb.Tag != null)
                {
                    // binding keeps its previous value when the focused box has no Tag.
                    binding = tb.Tag.ToString();
                }

                var behaviorsCollection = Interaction.GetBehaviors(tb);
                // Add only when not already attached
                if (behaviorsCollection.Count == 0)
                {
                    behaviorsCollection.Add(new InputFieldEditingBehavior
                    {
                        InputFieldTemplate = this
                    });
                }
            }
        }

        /// <summary>
        /// Returns a whole DataTemplate rather than a factory, so the highlight brushes can live in
        /// the template's resources. Alignment and margin are set only when interviewComboBoxStyle
        /// is found.
        /// </summary>
        public DataTemplate GetComboBoxElement(ColumnDataModel item)
        {
            FrameworkElementFactory comboBoxFactory = new FrameworkElementFactory(typeof(ComboBox));
            if (Application.Current != null)
            {
                var found = Application.Current.Resources["interviewComboBoxStyle"] as Style;
                if (found != null)
                {
                    comboBoxFactory.SetValue(ComboBox.StyleProperty, found);
                    comboBoxFactory.SetValue(ComboBox.VerticalAlignmentProperty, VerticalAlignment.Center);
                    comboBoxFactory.SetValue(ComboBox.VerticalContentAlignmentProperty, VerticalAlignment.Center);
                    comboBoxFactory.SetValue(ComboBox.MarginProperty, new Thickness(10, 0, 0, 0));
                }
            }
            
                List<ChoiceItemEntry> sourceItems = new List<ChoiceItemEntry>();
                sourceItems.Add(new ChoiceItemEntry { Display = defaultSelectionText, Value = string.Empty });

            // Choices with no label or no label asset are left out. Each kept item shows its label
            // asset's "value" text and selects by the choice's Value.
            foreach (IChoice choice in item.Choices)
            {
                if (choice.Label != null && choice.Label.Asset != null)
                {
                    sourceItems.Add(new ChoiceItemEntry { Display = choice.Label.Asset["value"], Value = choice.Value });
                }
            }

            comboBoxFactory.SetValue(ComboBox.DisplayMemberPathProperty, "Display");
            comboBoxFactory.SetValue(ComboBox.SelectedValuePathProperty, "Value");
            // When the row's ColumnNSelectedItem cannot be resolved, the fallback empty string
            // matches the placeholder entry's value, so "Select..." is shown.
            comboBoxFactory.SetValue(ComboBox.SelectedValueProperty, new Binding(item.SelectedItem) { FallbackValue = string.Empty });
            
            comboBoxFactory.SetValue(ComboBox.ItemsSourceProperty, sourceItems);
            comboBoxFactory.SetValue(FrameworkElement.TagProperty, new Binding(item.InputBinding) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            comboBoxFactory.SetValue(FrameworkElement.StyleProperty, new Binding(item.StyleBinding) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            comboBoxFactory.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler(this.SelectedItemHandler));
            
            DataTemplate cellEditingTemplate = new DataTemplate();
            cellEditingTemplate.VisualTree = comboBoxFactory;

            // Replace the default highlight selection colors
            var highlightBrush = new SolidColorBrush(Color.FromArgb(255, 42, 150, 255));
            // These keys replace the system highlight brushes only for elements built from this
            // template, with a fixed opaque color behind white text.
            cellEditingTemplate.Resources.Add(SystemColors.HighlightBrushKey, highlightBrush);
            cellEditingTemplate.Resources.Add(SystemColors.HighlightTextBrushKey, Brushes.White);
            
            return cellEditingTemplate;
        }

        /// <summary>
        /// A fresh behavior is created on each selection change and handed the DataManager, the
        /// ComboBox that raised the event and the event arguments.
        /// </summary>
        private void SelectedItemHandler(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxFieldEditingBehavior behavior = new ComboBoxFieldEditingBehavior();
            behavior.SetComboBoxSelection(this.DataManager, sender as ComboBox, e);
        }

        public FrameworkElementFactory GetButtonElement(ColumnDataModel item)
        {
            FrameworkElementFactory comboBoxFactory = new FrameworkElementFactory(typeof(ComboBox));
            // The factory actually returned builds a Button; its content is the column's
            // JSONBinding text.
            comboBoxFactory = new FrameworkElementFactory(typeof(Button));
            comboBoxFactory.SetValue(ContentControl.ContentProperty, item.JSONBinding);
            Style foundStyle = null;
            if ((Application.Current != null) && (Application.Current.Resources != null))
            {
                foundStyle = Application.Current.Resources["interviewMcuiButtonStyle"] as Style;
            }
            // Set even when null, which happens when no application or resource is available.
            comboBoxFactory.SetValue(FrameworkElement.StyleProperty, foundStyle);
            // A binding with no path binds the command parameter to the cell's data context, that
            // is, the row item.
            Binding commandParameterBinding = new Binding();
            commandParameterBinding.NotifyOnSourceUpdated = true;
            comboBoxFactory.SetValue(ButtonBase.CommandParameterProperty, commandParameterBinding);
            comboBoxFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 5, 5));
            comboBoxFactory.SetValue(FrameworkElement.MinHeightProperty, 20.0);
            comboBoxFactory.SetValue(FrameworkElement.MaxWidthProperty, 120.0);

            comboBoxFactory.SetBinding(UIElement.VisibilityProperty, new Binding(item.NavigationActionVisibility));

            return comboBoxFactory;
        }
              
        /// <summary>
        /// Holds the input-binding key that TextBox_GotFocus took from the focused text box.
        /// </summary>
        public string Binding
        {
            get { return binding; }
            set
            { binding = value; } 
        }

        public ObservableCollection<DataGridColumn> DataGridColumns
        {
            get { return this.myDataGridColumns; }
        }

        /// <summary>
        /// Builds a new collection on every read. It returns null when there is no asset, and an
        /// empty collection when the asset has no label.
        /// </summary>
        public ObservableCollection<IAssetVisualTemplate> LabelTextItems
        {
            get
            {
                return this.SetLabelText();
            }
        }

        private ObservableCollection<IAssetVisualTemplate> SetLabelText()
        {
            if (dataGridAsset == null)
                return null;

            ObservableCollection<IAssetVisualTemplate> labelText = new ObservableCollection<IAssetVisualTemplate>();
            if (dataGridAsset.Label != null && dataGridAsset.Label.Asset != null)
            {
                IJsonSerializer jsonSerializer = Ioc.Resolve<IJsonSerializer>();
                dynamic labelGroupAsset = jsonSerializer.DeserializeInto(null, dataGridAsset.Label.Asset.ToString());

                if (labelGroupAsset != null && labelGroupAsset["type"] != null)
                {
                    AssetTemplateTypes assetVMType;
                    // Enum.TryParse without ignoreCase is case-sensitive, so the lowercased type
                    // only matches enum members whose names are written the same way.
                    if (Enum.TryParse(labelGroupAsset["type"].ToString().ToLower(), out assetVMType))
                    {                           
                        // Extends the asset path so the label can be looked up in its own context.
                        // For example, parent stack "form" and type "datagrid" give
                        // "form.datagrid.label".
                        labelGroupAsset["ParentAssetStack"] = dataGridAsset.ParentAssetStack + "." + dataGridAsset.Type + ".label"; 

                        var assetVM = AssetVMSelectorFactory.GetAssetVM(assetVMType, labelGroupAsset, DataManager, NavigationManager, null);
                        labelText.Add(assetVM);
                    }
                }
            }
            
            return labelText;
        }

        public Thickness FieldMargin
        {
            get
            {
                return this.GetMarginfromConfig();
            }
        }

        /// <summary>
        /// Starts from left 2, top 5, right 0, bottom 5. A margin string from the layout config for
        /// this asset type and parent path replaces that default. ThicknessConverter reads "4,2" as
        /// left and right 4, top and bottom 2. A string it cannot parse makes the converter throw.
        /// </summary>
        private Thickness GetMarginfromConfig()
        {
            Thickness margin = new Thickness(2, 5, 0, 5);
            if (dataGridAsset != null)
            {
                
                var marginString = LayoutConfigManager.GetRenderingInformation(dataGridAsset.Type.ToLower(), dataGridAsset.ParentAssetStack, "any", "margin", 0) as string;
                if (!string.IsNullOrEmpty(marginString))
                {
                    ThicknessConverter converter = new ThicknessConverter();
                    margin = (Thickness)converter.ConvertFromString(marginString);
                }
            }

            return margin;
        }
    }
}
