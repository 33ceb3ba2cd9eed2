namespace Intuit.Dalvevik.Quaroria.Service.Interview.Screens
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class RadioGroup
    {
        private List<RadioButton> radioButtonField;

        private bool isTiedToFieldField;

        private bool hasControlIdField;

        private string controlIdField;

        private int coreControlIdField;

        private bool coreControlIdFieldSpecified;

        private RadioGroupOrientation orientationField;

        private bool orientationFieldSpecified;

        public RadioGroup()
        {
            this.radioButtonField = new List<RadioButton>();
        }

        [XmlElement("RadioButton")]
        public RadioButton[] RadioButton
        {
            get
            {
                if (this.radioButtonField != null)
                    return this.radioButtonField.ToArray();

                return null;
            }
            set
            {
                this.radioButtonField = value == null ? null : new List<RadioButton>(value);
            }
        }

        [XmlIgnore()]
        public List<RadioButton> RadioButtonList
        {
            get
            {
                return this.radioButtonField;
            }
        }

        [XmlAttribute]
        public bool IsTiedToField
        {
            get { return this.isTiedToFieldField; }
            set { this.isTiedToFieldField = value; }
        }

        [XmlAttribute]
        public bool HasControlId
        {
            get { return this.hasControlIdField; }
            set { this.hasControlIdField = value; }
        }

        [XmlAttribute]
        public string ControlId
        {
            get { return this.controlIdField; }
            set { this.controlIdField = value; }
        }

        [XmlAttribute]
        public int CoreControlId
        {
            get { return this.coreControlIdField; }
            set { this.coreControlIdField = value; }
        }

        [XmlIgnore]
        public bool CoreControlIdSpecified
        {
            get { return this.coreControlIdFieldSpecified; }
            set { this.coreControlIdFieldSpecified = value; }
        }

        [XmlAttribute]
        public RadioGroupOrientation Orientation
        {
            get { return this.orientationField; }
            set { this.orientationField = value; }
        }

        [XmlIgnore()]
        public bool OrientationSpecified
        {
            get { return this.orientationFieldSpecified; }
            set { this.orientationFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Separator
    {

        private string styleField;

        private int widthField;

        private bool widthFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Style
        {
            get { return this.styleField; }
            set { this.styleField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Width
        {
            get { return this.widthField; }
            set { this.widthField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WidthSpecified
        {
            get { return this.widthFieldSpecified; }
            set { this.widthFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Spacer
    {

        private int widthField;

        private bool widthFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Width
        {
            get { return this.widthField; }
            set { this.widthField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WidthSpecified
        {
            get { return this.widthFieldSpecified; }
            set { this.widthFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class TextBox
    {

        private int numCharsField;

        private bool readOnlyField;

        private int maxCharsField;

        private bool isTiedToFieldField;

        private string fieldField;

        private int coreControlIdField;

        private bool coreControlIdFieldSpecified;

        private string editDescriptorField;

        private TextBoxType typeField;

        public TextBox()
        {
            this.typeField = TextBoxType.Default;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NumChars
        {
            get { return this.numCharsField; }
            set { this.numCharsField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ReadOnly
        {
            get { return this.readOnlyField; }
            set { this.readOnlyField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MaxChars
        {
            get { return this.maxCharsField; }
            set { this.maxCharsField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsTiedToField
        {
            get { return this.isTiedToFieldField; }
            set { this.isTiedToFieldField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Field
        {
            get { return this.fieldField; }
            set { this.fieldField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int CoreControlId
        {
            get { return this.coreControlIdField; }
            set { this.coreControlIdField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CoreControlIdSpecified
        {
            get { return this.coreControlIdFieldSpecified; }
            set { this.coreControlIdFieldSpecified = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EditDescriptor
        {
            get { return this.editDescriptorField; }
            set { this.editDescriptorField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TextBoxType.Default)]
        public TextBoxType Type
        {
            get { return this.typeField; }
            set { this.typeField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class TogglePanel
    {
        private List<Cell> cellField;

        private int heightField;

        private int conditionField;

        private bool showHideField;

        private string controlIdField;

        private string evalTypeField;

        private int subControlCountField;

        private int coreControlIdField;

        private bool coreControlIdFieldSpecified;

        public TogglePanel()
        {
            this.cellField = new List<Cell>();
        }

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

        [XmlAttribute]
        public int Height
        {
            get { return this.heightField; }
            set { this.heightField = value; }
        }

        [XmlAttribute]
        public int Condition
        {
            get { return this.conditionField; }
            set { this.conditionField = value; }
        }

        [XmlAttribute]
        public bool ShowHide
        {
            get { return this.showHideField; }
            set { this.showHideField = value; }
        }

        [XmlAttribute]
        public string ControlId
        {
            get { return this.controlIdField; }
            set { this.controlIdField = value; }
        }

        [XmlAttribute]
        public string EvalType
        {
            get { return this.evalTypeField; }
            set { this.evalTypeField = value; }
        }

        [XmlAttribute]
        public int SubControlCount
        {
            get { return this.subControlCountField; }
            set { this.subControlCountField = value; }
        }

        [XmlAttribute]
        public int CoreControlId
        {
            get { return this.coreControlIdField; }
            set { this.coreControlIdField = value; }
        }

        [XmlIgnore()]
        public bool CoreControlIdSpecified
        {
            get { return this.coreControlIdFieldSpecified; }
            set { this.coreControlIdFieldSpecified = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class FormContext
    {

        private string addressField;

        private bool hiddenField;

        private string longNameField;

        private string shortNameField;

        private string formIdField;

        private string fieldIdField;

        private int fieldIndexField;

        private int elementIndexField;

        public string Address
        {
            get { return this.addressField; }
            set { this.addressField = value; }
        }

        public bool Hidden
        {
            get { return this.hiddenField; }
            set { this.hiddenField = value; }
        }

        public string LongName
        {
            get { return this.longNameField; }
            set { this.longNameField = value; }
        }

        public string ShortName
        {
            get { return this.shortNameField; }
            set { this.shortNameField = value; }
        }

        public string FormId
        {
            get { return this.formIdField; }
            set { this.formIdField = value; }
        }

        public string FieldId
        {
            get { return this.fieldIdField; }
            set { this.fieldIdField = value; }
        }

        public int FieldIndex
        {
            get { return this.fieldIndexField; }
            set { this.fieldIndexField = value; }
        }

        public int ElementIndex
        {
            get { return this.elementIndexField; }
            set { this.elementIndexField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Screen
    {
        private FormContext formContextField;

        private If ifField;

        private string titleField;

        private If if1Field;

        private string subtitleField;

        private Grid gridField;

        private If if2Field;

        private EngineButtons engineButtonsField;

        private ScreenFormDisplayState formDisplayStateField;

        private bool suppressHistoryField;

        private ScreenUIType uITypeField;

        private int widthField;

        private bool widthFieldSpecified;

        private string idField;

        private string screenTagField;

        private ScreenPageSize pageSizeField;

        private int interviewVersionField;

        private bool hasGenericButtonField;

        private string assemblyField;

        private string controlHostField;

        private string controlPropertiesField;

        private bool hasTitleGraphicField;

        private bool hasTitleGraphicFieldSpecified;

        private string titleGraphicField;

        private string initializationField;

        public Screen()
        {
            this.formDisplayStateField = ScreenFormDisplayState.Unspecified;
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public FormContext FormContext
        {
            get { return this.formContextField; }
            set { this.formContextField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public If If
        {
            get { return this.ifField; }
            set { this.ifField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Title
        {
            get { return this.titleField; }
            set { this.titleField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute("If", Order = 3)]
        public If If1
        {
            get { return this.if1Field; }
            set { this.if1Field = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public string Subtitle
        {
            get { return this.subtitleField; }
            set { this.subtitleField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public Grid Grid
        {
            get { return this.gridField; }
            set { this.gridField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute("If", Order = 6)]
        public If If2
        {
            get { return this.if2Field; }
            set { this.if2Field = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 7)]
        public EngineButtons EngineButtons
        {
            get { return this.engineButtonsField; }
            set { this.engineButtonsField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScreenFormDisplayState.Unspecified)]
        public ScreenFormDisplayState FormDisplayState
        {
            get { return this.formDisplayStateField; }
            set { this.formDisplayStateField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SuppressHistory
        {
            get { return this.suppressHistoryField; }
            set { this.suppressHistoryField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ScreenUIType UIType
        {
            get { return this.uITypeField; }
            set { this.uITypeField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Width
        {
            get { return this.widthField; }
            set { this.widthField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WidthSpecified
        {
            get { return this.widthFieldSpecified; }
            set { this.widthFieldSpecified = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ScreenTag
        {
            get { return this.screenTagField; }
            set { this.screenTagField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ScreenPageSize PageSize
        {
            get { return this.pageSizeField; }
            set { this.pageSizeField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int InterviewVersion
        {
            get { return this.interviewVersionField; }
            set { this.interviewVersionField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool HasGenericButton
        {
            get { return this.hasGenericButtonField; }
            set { this.hasGenericButtonField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Assembly
        {
            get { return this.assemblyField; }
            set { this.assemblyField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ControlHost
        {
            get { return this.controlHostField; }
            set { this.controlHostField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ControlProperties
        {
            get { return this.controlPropertiesField; }
            set { this.controlPropertiesField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool HasTitleGraphic
        {
            get { return this.hasTitleGraphicField; }
            set { this.hasTitleGraphicField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasTitleGraphicSpecified
        {
            get { return this.hasTitleGraphicFieldSpecified; }
            set { this.hasTitleGraphicFieldSpecified = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TitleGraphic
        {
            get { return this.titleGraphicField; }
            set { this.titleGraphicField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Initialization
        {
            get { return this.initializationField; }
            set { this.initializationField = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Screens
    {
        private List<Screen> screenField;

        public Screens()
        {
            this.screenField = new List<Screen>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Screen")]
        public Screen[] Screen
        {
            get
            {
                if (this.screenField != null)
                    return this.screenField.ToArray();

                return null;
            }
            set
            {
                this.screenField = value == null ? null : new List<Screen>(value);
            }
        }

        [XmlIgnore()]
        public List<Screen> ScreenList
        {
            get
            {
                return this.screenField;
            }
        }
    }

}
