using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "intuit:tax:entrypoints", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "intuit:tax:entrypoints")]
    public class EntryPointMap
    { 
        private CallFunction namedFunctionField;

        private List<EntryPoint> itemsField = new List<EntryPoint>();

        private string nameField;

        /// <remarks/>
        public CallFunction NamedFunction
        {
            get
            {
                return this.namedFunctionField;
            }
            set
            {
                this.namedFunctionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Action", typeof(ActionEntryPoint))]
        [System.Xml.Serialization.XmlElementAttribute("Diagnostic", typeof(DiagnosticEntryPoint))]
        [System.Xml.Serialization.XmlElementAttribute("Dialog", typeof(DialogEntryPoint))]
        [System.Xml.Serialization.XmlElementAttribute("EntryPoint", typeof(EntryPoint))]
        [System.Xml.Serialization.XmlElementAttribute("Interview", typeof(InterviewEntryPoint))]
        public EntryPoint[] Items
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
                this.itemsField = value == null ? null : new List<EntryPoint>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<EntryPoint> ItemsList
        {
            get
            {
                return this.itemsField;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public void Clean()
        {
            if (NamedFunction != null)
            {
                NamedFunction.Clean();
            }

            if ((Items != null) && (Items.Length > 0))
            {
                foreach (EntryPoint entryPoint in Items)
                {
                    entryPoint.Clean();
                }
            }
        }

        public EntryPoint Find(string entryPointId)
        {
            EntryPoint foundEntry = null;
            foreach (EntryPoint entryPoint in ItemsList)
            {
                if (entryPoint.ID.Equals(entryPointId))
                {
                    foundEntry = entryPoint;
                    break;
                }
            }

            return foundEntry;
        }

        public void LoadTableData()
        {
            if (NamedFunction != null)
            {
            }
        }
    }
}
