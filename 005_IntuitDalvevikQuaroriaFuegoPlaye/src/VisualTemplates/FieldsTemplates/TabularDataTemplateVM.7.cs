using Intuit.Dalvevik.Quaroria.Fuego.Exceptions;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Constants;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Dynamic;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Messaging;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Utility.Expression;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Utility.ValidationInterfaces;
using Intuit.Dalvevik.Quaroria.Fuego.Player.DynamicDataTypes;
using Intuit.Dalvevik.Quaroria.Fuego.Player.ModelAssetsTemplates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridItemProvider;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.DataGridUtilities;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    /// <summary>
    /// Data Grid Visual Template class
    /// </summary>
    public partial class TabularDataTemplateVM : DataGridBase, IAssetVisualTemplate
    {
    }
}
