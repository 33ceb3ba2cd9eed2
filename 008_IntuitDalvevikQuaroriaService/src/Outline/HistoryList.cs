using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("History", Namespace = "intuit:tax:ezhistory", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:ezhistory")]
    public class HistoryList
    {
        private List<HistoryItem> historyItemsField = new List<HistoryItem>();

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("HistoryItems")]
        public HistoryItem[] HistoryItems
        {
            get
            {
                if (this.historyItemsField != null)
                    return this.historyItemsField.ToArray();
                else
                    return null;
            }
            set
            {
                this.historyItemsField = value == null ? null : new List<HistoryItem>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<HistoryItem> HistoryItemsList
        {
            get
            {
                return this.historyItemsField;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:ezhistory")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HistoryItem
    {
        private string mapIdField;

        private string entryIdField;

        private string formsetIdField;

        private int dialogCountField;

        /// <summary>
        /// keep track of memory or file persistence
        /// </summary>
        private PersistenceType myPersistence = PersistenceType.kEPPS_File;

        public HistoryItem()
        {
            this.dialogCountField = 0;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MapId
        {
            get
            {
                return this.mapIdField;
            }
            set
            {
                this.mapIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EntryId
        {
            get
            {
                return this.entryIdField;
            }
            set
            {
                this.entryIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FormsetId
        {
            get
            {
                return this.formsetIdField;
            }
            set
            {
                this.formsetIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int dialogCount
        {
            get
            {
                return this.dialogCountField;
            }
            set
            {
                this.dialogCountField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public PersistenceType Persistence
        {
            get
            {
                return myPersistence;
            }

            set
            {
                myPersistence = value;
            }
        }

        public HistoryItem(EZStepLocation location, PersistenceType persistence, string formsetId)
            : this()
        {
            MapId = location.MapId;
            EntryId = location.EntryId;
            Persistence = persistence;
            FormsetId = formsetId;
            dialogCount = 0;
        }

        public HistoryItem(EZStepLocation location, PersistenceType persistence, string formsetId, int numDialogs)
            : this(location, persistence, formsetId)
        {
            dialogCount = numDialogs;
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool HasMemoryPersistence
        {
            get
            {
                return (Persistence == PersistenceType.FileMemory ||
                        Persistence == PersistenceType.kEPPS_FileMemory ||
                        Persistence == PersistenceType.Memory ||
                        Persistence == PersistenceType.kEPPS_Memory);
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool HasFilePersistence
        {
            get
            {
                return (Persistence == PersistenceType.File ||
                        Persistence == PersistenceType.FileMemory ||
                        Persistence == PersistenceType.kEPPS_File ||
                        Persistence == PersistenceType.kEPPS_FileMemory);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // If both are the same instance, return true.
            if (System.Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            // If they are not the same type, return false.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            HistoryItem location = obj as HistoryItem;
            return CompareMembers(location);
        }

        private bool CompareMembers(HistoryItem location)
        {
            if (!DataHelper.StringsEqual(MapId, location.MapId))
            {
                return false;
            }

            if (!DataHelper.StringsEqual(EntryId, location.EntryId))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            int hash = DataHelper.GetHashFromString(MapId + EntryId);
            return hash;
        }
    }
}
