using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities
{
    /// <summary>
    /// Contains table column data
    /// </summary>
    public class ColumnDataModel
    {
        /// <summary>
        /// Gets or sets the control type.
        /// </summary>
        /// <value>The control type.</value>
        public ControlType ControlType { get; set; }

        /// <summary>
        /// Gets or sets the header text.
        /// </summary>
        /// <value>The header text.</value>
        public string HeaderText { get; set; }

        /// <summary>
        /// Gets or sets the binding information.
        /// </summary>
        /// <value>The binding information.</value>
        public string BindingInformation { get; set; }

        /// <summary>
        /// Gets or sets the JSON binding.
        /// </summary>
        /// <value>The JSON binding.</value>
        public string JSONBinding { get; set; }

        /// <summary>
        /// Gets or sets the input binding.
        /// </summary>
        /// <value>The input binding.</value>
        public string InputBinding { get; set; }

        /// <summary>
        /// Gets or sets the navigation action visibility.
        /// </summary>
        /// <value>The navigation action visibility.</value>
        public string NavigationActionVisibility { get; set; }

        /// <summary>
        /// Gets or sets the style binding.
        /// </summary>
        /// <value>The style binding.</value>
        public string StyleBinding { get; set; }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public string SelectedItem { get; set; }

        /// <summary>
        /// Gets or sets the choices.
        /// </summary>
        /// <value>The choices.</value>
        public List<IChoice> Choices { get; set; }
    }

    /// <summary>
    /// Choice item entries that are used when creating a list asset in DataGrid.
    /// </summary>
    public class ChoiceItemEntry
    {
        /// <summary>
        /// Gets or sets the display.
        /// </summary>
        /// <value>The display.</value>
        public string Display { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }
    }
}
