using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Interview.Screens
{
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Cell
    {
        private List<object> itemsField = new List<object>();

        private List<string> textField = new List<string>();

        private int rowField;

        private int colField;

        private int spanField;

        private int widthField;

        private CellHAlign hAlignField;

        private CellVAlign vAlignField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TogglePanel", typeof(TogglePanel))]
        [System.Xml.Serialization.XmlElementAttribute("DynamicLookupTable", typeof(DynamicLookupTable))]
        [System.Xml.Serialization.XmlElementAttribute("RadioGroup", typeof(RadioGroup))]
        [System.Xml.Serialization.XmlElementAttribute("TextBlock", typeof(TextBlock))]
        [System.Xml.Serialization.XmlElementAttribute("TextBox", typeof(TextBox))]
        [System.Xml.Serialization.XmlElementAttribute("Separator", typeof(Separator))]
        [System.Xml.Serialization.XmlElementAttribute("BList", typeof(BList))]
        [System.Xml.Serialization.XmlElementAttribute("Button", typeof(Button))]
        [System.Xml.Serialization.XmlElementAttribute("Cell", typeof(Cell))]
        [System.Xml.Serialization.XmlElementAttribute("Chart", typeof(Chart))]
        [System.Xml.Serialization.XmlElementAttribute("CheckBox", typeof(CheckBox))]
        [System.Xml.Serialization.XmlElementAttribute("Spacer", typeof(Spacer))]
        [System.Xml.Serialization.XmlElementAttribute("ExternalContent", typeof(ExternalContent))]
        [System.Xml.Serialization.XmlElementAttribute("FIListControl", typeof(FIListControl))]
        [System.Xml.Serialization.XmlElementAttribute("Grid", typeof(Grid))]
        [System.Xml.Serialization.XmlElementAttribute("HelpSummary", typeof(HelpSummary))]
        [System.Xml.Serialization.XmlElementAttribute("If", typeof(If))]
        [System.Xml.Serialization.XmlElementAttribute("Image", typeof(Image))]
        [System.Xml.Serialization.XmlElementAttribute("Legend", typeof(Legend))]
        [System.Xml.Serialization.XmlElementAttribute("ListBox", typeof(ListBox))]
        [System.Xml.Serialization.XmlElementAttribute("MoreInfo", typeof(MoreInfo))]
        [System.Xml.Serialization.XmlElementAttribute("MultiColumnUI", typeof(MultiColumnUI))]
        [System.Xml.Serialization.XmlElementAttribute("Popup", typeof(Popup))]
        [System.Xml.Serialization.XmlElementAttribute("RadioButton", typeof(RadioButton))]
        public object[] Items
        {
            get
            {
                if (this.itemsField != null)
                    return this.itemsField.ToArray();
                else
                    return null;
            }
            set
            {
                this.itemsField = value == null ? null : new List<object>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<object> ItemsList
        {
            get
            {
                return this.itemsField;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                if (this.textField != null)
                    return this.textField.ToArray();
                else
                    return null;
            }
            set
            {
                this.textField = value == null ? null : new List<string>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<string> TextList
        {
            get
            {
                return this.textField;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Row
        {
            get
            {
                return this.rowField;
            }
            set
            {
                this.rowField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Col
        {
            get
            {
                return this.colField;
            }
            set
            {
                this.colField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Span
        {
            get
            {
                return this.spanField;
            }
            set
            {
                this.spanField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Width
        {
            get
            {
                return this.widthField;
            }
            set
            {
                this.widthField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CellHAlign HAlign
        {
            get
            {
                return this.hAlignField;
            }
            set
            {
                this.hAlignField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CellVAlign VAlign
        {
            get
            {
                return this.vAlignField;
            }
            set
            {
                this.vAlignField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BList
    {
        private List<ListItem> listItemField = new List<ListItem>();

        private int lineHeightField;

        private bool lineHeightFieldSpecified;

        private int markerOffsetField;

        private bool markerOffsetFieldSpecified;

        private BListMarkerStyle markerStyleField;

        private bool markerStyleFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ListItem")]
        public ListItem[] ListItem
        {
            get
            {
                if (this.listItemField != null)
                    return this.listItemField.ToArray();
                else
                    return null;
            }
            set
            {
                this.listItemField = value == null ? null : new List<ListItem>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<ListItem> ListItemList
        {
            get
            {
                return this.listItemField;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int LineHeight
        {
            get
            {
                return this.lineHeightField;
            }
            set
            {
                this.lineHeightField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LineHeightSpecified
        {
            get
            {
                return this.lineHeightFieldSpecified;
            }
            set
            {
                this.lineHeightFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MarkerOffset
        {
            get
            {
                return this.markerOffsetField;
            }
            set
            {
                this.markerOffsetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarkerOffsetSpecified
        {
            get
            {
                return this.markerOffsetFieldSpecified;
            }
            set
            {
                this.markerOffsetFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BListMarkerStyle MarkerStyle
        {
            get
            {
                return this.markerStyleField;
            }
            set
            {
                this.markerStyleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarkerStyleSpecified
        {
            get
            {
                return this.markerStyleFieldSpecified;
            }
            set
            {
                this.markerStyleFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ListItem
    {
        private TextBlock textBlockField;

        /// <remarks/>
        public TextBlock TextBlock
        {
            get
            {
                return this.textBlockField;
            }
            set
            {
                this.textBlockField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class TextBlock
    {
        private List<object> itemsField = new List<object>();

        private string styleField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Hyperlink", typeof(Hyperlink))]
        [System.Xml.Serialization.XmlElementAttribute("Run", typeof(Run))]
        [System.Xml.Serialization.XmlElementAttribute("LineBreak", typeof(LineBreak))]
        public object[] Items
        {
            get
            {
                if (this.itemsField != null)
                    return this.itemsField.ToArray();
                else
                    return null;
            }
            set
            {
                this.itemsField = value == null ? null : new List<object>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<object> ItemsList
        {
            get
            {
                return this.itemsField;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Style
        {
            get
            {
                return this.styleField;
            }
            set
            {
                this.styleField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Hyperlink
    {
        private string navigateUriField;

        private string styleField;

        private HyperlinkType typeField;

        private bool typeFieldSpecified;

        private List<string> textField = new List<string>();

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NavigateUri
        {
            get
            {
                return this.navigateUriField;
            }
            set
            {
                this.navigateUriField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Style
        {
            get
            {
                return this.styleField;
            }
            set
            {
                this.styleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HyperlinkType Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified
        {
            get
            {
                return this.typeFieldSpecified;
            }
            set
            {
                this.typeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                if (this.textField != null)
                    return this.textField.ToArray();
                else
                    return null;
            }
            set
            {
                this.textField = value == null ? null : new List<string>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<string> TextList
        {
            get
            {
                return this.textField;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LineBreak
    {
    }
}
