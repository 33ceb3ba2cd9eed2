using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Quaroria.Service.Interview.Screens
{
    // Screen elements that the screen files name. Those that carry nothing the program reads
    // are kept so a screen file loads whole.

    /// <summary>
    /// A conditional part of a screen.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class If
    {
    }

    /// <summary>
    /// The engine's navigation buttons at the foot of a screen.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class EngineButtons
    {
    }

    /// <summary>
    /// One choice of a <see cref="RadioGroup"/>.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class RadioButton
    {
    }

    /// <summary>
    /// A table filled from a look-up at run time.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DynamicLookupTable
    {
    }

    /// <summary>
    /// A push button.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Button
    {
    }

    /// <summary>
    /// A chart.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Chart
    {
    }

    /// <summary>
    /// A check box.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CheckBox
    {
    }

    /// <summary>
    /// Content hosted from outside the screen.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ExternalContent
    {
    }

    /// <summary>
    /// A list of financial institutions.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class FIListControl
    {
    }

    /// <summary>
    /// A summary of help for the screen.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HelpSummary
    {
    }

    /// <summary>
    /// A picture.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Image
    {
    }

    /// <summary>
    /// A legend.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Legend
    {
    }

    /// <summary>
    /// A list box.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ListBox
    {
    }

    /// <summary>
    /// A link to more information.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class MoreInfo
    {
    }

    /// <summary>
    /// A multi-column layout.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class MultiColumnUI
    {
    }

    /// <summary>
    /// A pop-up.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Popup
    {
    }

    /// <summary>
    /// The rows and columns of cells that make up a screen's body.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Grid
    {
        private List<Cell> cellField = new List<Cell>();

        [XmlElement("Cell")]
        public Cell[] Cell
        {
            get
            {
                if (this.cellField != null)
                    return this.cellField.ToArray();

                return null;
            }
            set
            {
                this.cellField = value == null ? null : new List<Cell>(value);
            }
        }

        [XmlIgnore()]
        public List<Cell> CellList
        {
            get
            {
                return this.cellField;
            }
        }
    }

    /// <summary>
    /// A run of text in a <see cref="TextBlock"/>.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Run
    {
        [XmlText]
        public string Text { get; set; }
    }

    /// <summary>
    /// The kind of text a <see cref="TextBox"/> takes.
    /// </summary>
    public enum TextBoxType
    {
        Default,
    }

    /// <summary>
    /// Whether the form behind a screen is shown with it.
    /// </summary>
    public enum ScreenFormDisplayState
    {
        Unspecified,
    }

    /// <summary>
    /// The user interface a screen is drawn with.
    /// </summary>
    public enum ScreenUIType
    {
        Default,
    }

    /// <summary>
    /// The page size of a screen.
    /// </summary>
    public enum ScreenPageSize
    {
        Default,
    }

    /// <summary>
    /// The kind of target a <see cref="Hyperlink"/> goes to.
    /// </summary>
    public enum HyperlinkType
    {
        Default,
    }

    /// <summary>
    /// How the buttons of a <see cref="RadioGroup"/> are laid out.
    /// </summary>
    public enum RadioGroupOrientation
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// Horizontal alignment of a <see cref="Cell"/>.
    /// </summary>
    public enum CellHAlign
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// Vertical alignment of a <see cref="Cell"/>.
    /// </summary>
    public enum CellVAlign
    {
        Top,
        Center,
        Bottom,
    }

    /// <summary>
    /// The marker in front of each item of a <see cref="BList"/>.
    /// </summary>
    public enum BListMarkerStyle
    {
        Disc,
        Decimal,
    }
}
