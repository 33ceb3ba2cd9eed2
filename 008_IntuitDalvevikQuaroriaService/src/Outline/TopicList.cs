namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "intuit:tax:topiclist")]
    [XmlRootAttribute("TopicEntry", Namespace = "intuit:tax:topiclist", IsNullable = false)]
    [XmlIncludeAttribute(typeof(DiagnosticTopic))]
    [XmlIncludeAttribute(typeof(EZStepTopic))]
    [XmlIncludeAttribute(typeof(InterviewTopic))]
    [SerializableAttribute()]
    public abstract class TopicListEntry
    {
        private const string ReplaceAppName = "#APPSHORTNAME#";

        private string categoryField;

        private string descriptionField;

        private string namedFunctionField;

        private string entryPointMapIDField;

        private string entryPointIDField;

        private int levelField;

        public string Category
        {
            get { return this.categoryField; }
            set { this.categoryField = value; }
        }

        public string Description
        {
            get { return this.descriptionField; }
            set { this.descriptionField = value; }
        }

        public string NamedFunction
        {
            get { return this.namedFunctionField; }
            set { this.namedFunctionField = value; }
        }

        [XmlAttributeAttribute()]
        public string EntryPointMapID
        {
            get { return this.entryPointMapIDField; }
            set { this.entryPointMapIDField = value; }
        }

        [XmlAttributeAttribute()]
        public string EntryPointID
        {
            get { return this.entryPointIDField; }
            set { this.entryPointIDField = value; }
        }

        [XmlAttributeAttribute()]
        public int Level
        {
            get { return this.levelField; }
            set { this.levelField = value; }
        }

        public void Clean()
        {
            this.EntryPointMapID = OutlineReaderHelper.CleanMapId(this.EntryPointMapID);
        }

        public void ReplaceApplicationName(string appName)
        {
            if (!string.IsNullOrEmpty(this.Description))
            {
                if (this.Description.Contains(ReplaceAppName))
                {
                    this.Description = this.Description.Replace(ReplaceAppName, appName);
                }
            }
        }
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "intuit:tax:topiclist")]
    [XmlRootAttribute("Interview", Namespace = "intuit:tax:topiclist", IsNullable = false)]
    public class InterviewTopic : TopicListEntry
    {
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "intuit:tax:topiclist")]
    [XmlRootAttribute("Topic", Namespace = "intuit:tax:topiclist", IsNullable = false)]
    public class EZStepTopic : TopicListEntry
    {
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "intuit:tax:topiclist")]
    [XmlRootAttribute("Diagnostic", Namespace = "intuit:tax:topiclist", IsNullable = false)]
    public class DiagnosticTopic : TopicListEntry
    {
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "intuit:tax:topiclist")]
    [XmlRootAttribute("NestedTopic", Namespace = "intuit:tax:topiclist", IsNullable = false)]
    [XmlIncludeAttribute(typeof(CityTopic))]
    [XmlIncludeAttribute(typeof(StateTopic))]
    [SerializableAttribute()]
    public abstract class NestedTopicEntry
    {
        private string nestedTopicListIDField;

        [XmlAttributeAttribute()]
        public string NestedTopicListID
        {
            get
            {
                return this.nestedTopicListIDField;
            }
            set
            {
                this.nestedTopicListIDField = value;
            }
        }

        public void Clean()
        {
            this.NestedTopicListID = OutlineReaderHelper.CleanTopicListName(this.NestedTopicListID);
        }

        [XmlIgnore()]
        public TopicListType TopicList { get; set; }
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "intuit:tax:topiclist")]
    [XmlRootAttribute("State", Namespace = "intuit:tax:topiclist", IsNullable = false)]
    public class StateTopic : NestedTopicEntry
    {
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "intuit:tax:topiclist")]
    [XmlRootAttribute("City", Namespace = "intuit:tax:topiclist", IsNullable = false)]
    public class CityTopic : NestedTopicEntry
    {
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "intuit:tax:topiclist")]
    [XmlRootAttribute("TopicList", Namespace = "intuit:tax:topiclist", IsNullable = false)]
    public class TopicListType
    {
        private List<object> itemsField;

        private string nameField;

        private byte versionField;

        public TopicListType()
        {
            this.itemsField = new List<object>();
        }

        [XmlElementAttribute("Diagnostic", typeof(DiagnosticTopic))]
        [XmlElementAttribute("Interview", typeof(InterviewTopic))]
        [XmlElementAttribute("NestedTopic", typeof(NestedTopicEntry))]
        [XmlElementAttribute("TopicEntry", typeof(TopicListEntry))]
        [XmlElementAttribute("City", typeof(CityTopic))]
        [XmlElementAttribute("State", typeof(StateTopic))]
        [XmlElementAttribute("Topic", typeof(EZStepTopic))]
        public object[] Items
        {
            get
            {
                if (this.itemsField != null)
                    return this.itemsField.ToArray();

                return null;
            }
            set
            {
                this.itemsField = value == null ? null : new List<object>(value);
            }
        }

        [XmlIgnore()]
        public List<object> ItemsList
        {
            get
            {
                return this.itemsField;
            }
        }

        [XmlAttributeAttribute()]
        public string name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        [XmlAttributeAttribute()]
        public byte version
        {
            get { return this.versionField; }
            set { this.versionField = value; }
        }

        public void Clean()
        {
            foreach (object item in this.Items)
            {
                if (item != null)
                {
                    if (item is TopicListEntry)
                    {
                        TopicListEntry typedEntry = item as TopicListEntry;

                        typedEntry.Clean();
                    }
                    else if(item is NestedTopicEntry)
                    {
                        NestedTopicEntry typedEntry = item as NestedTopicEntry;

                        typedEntry.Clean();
                    }
                }
            }
        }
    }
}
