namespace Intuit.Dalvevik.Quaroria.Persistence
{
    #region Manifest

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.container.example/LocalCfpContainer.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://schemas.container.example/LocalCfpContainer.xsd", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Manifest
    {

        private string intuitIdentityField;

        private string cfpIntuitIdentityField;

        private Document[] documentsField;

        private Security securityField;

        private Relationship[] relationshipsField;

        /// <remarks/>
        public string intuitIdentity
        {
            get
            {
                return this.intuitIdentityField;
            }
            set
            {
                this.intuitIdentityField = value;
            }
        }

        /// <remarks/>
        public string cfpIntuitIdentity
        {
            get
            {
                return this.cfpIntuitIdentityField;
            }
            set
            {
                this.cfpIntuitIdentityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("document", IsNullable = false)]
        public Document[] documents
        {
            get
            {
                return this.documentsField;
            }
            set
            {
                this.documentsField = value;
            }
        }

        /// <remarks/>
        public Security security
        {
            get
            {
                return this.securityField;
            }
            set
            {
                this.securityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("relationship", IsNullable = false)]
        public Relationship[] relationships
        {
            get
            {
                return this.relationshipsField;
            }
            set
            {
                this.relationshipsField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.container.example/LocalCfpContainer.xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Document
    {

        private string entityTypeField;

        private string entityKeyField;

        private System.DateTime entityVerField;

        private bool entityVerFieldSpecified;

        private string cfpEntityKeyField;

        private System.DateTime cfpEntityVerField;

        private bool cfpEntityVerFieldSpecified;

        private KeyValue[] attributesField;

        /// <remarks/>
        public string entityType
        {
            get
            {
                return this.entityTypeField;
            }
            set
            {
                this.entityTypeField = value;
            }
        }

        /// <remarks/>
        public string entityKey
        {
            get
            {
                return this.entityKeyField;
            }
            set
            {
                this.entityKeyField = value;
            }
        }

        /// <remarks/>
        public System.DateTime entityVer
        {
            get
            {
                return this.entityVerField;
            }
            set
            {
                this.entityVerField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool entityVerSpecified
        {
            get
            {
                return this.entityVerFieldSpecified;
            }
            set
            {
                this.entityVerFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string cfpEntityKey
        {
            get
            {
                return this.cfpEntityKeyField;
            }
            set
            {
                this.cfpEntityKeyField = value;
            }
        }

        /// <remarks/>
        public System.DateTime cfpEntityVer
        {
            get
            {
                return this.cfpEntityVerField;
            }
            set
            {
                this.cfpEntityVerField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cfpEntityVerSpecified
        {
            get
            {
                return this.cfpEntityVerFieldSpecified;
            }
            set
            {
                this.cfpEntityVerFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("attribute", IsNullable = false)]
        public KeyValue[] attributes
        {
            get
            {
                return this.attributesField;
            }
            set
            {
                this.attributesField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.container.example/LocalCfpContainer.xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class KeyValue
    {

        private string keyField;

        private string valueField;

        /// <remarks/>
        public string key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }

        /// <remarks/>
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.container.example/LocalCfpContainer.xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Relationship
    {

        private string relationshipTypeField;

        private string fromField;

        private string toField;

        private KeyValue[] attributesField;

        /// <remarks/>
        public string relationshipType
        {
            get
            {
                return this.relationshipTypeField;
            }
            set
            {
                this.relationshipTypeField = value;
            }
        }

        /// <remarks/>
        public string from
        {
            get
            {
                return this.fromField;
            }
            set
            {
                this.fromField = value;
            }
        }

        /// <remarks/>
        public string to
        {
            get
            {
                return this.toField;
            }
            set
            {
                this.toField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("attribute", IsNullable = false)]
        public KeyValue[] attributes
        {
            get
            {
                return this.attributesField;
            }
            set
            {
                this.attributesField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.container.example/LocalCfpContainer.xsd")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Security
    {

        private string typeField;

        private string versionField;

        private string passwordField;

        private string encryptedPasswordField;

        private string questionField;

        private string answerField;

        /// <remarks/>
        public string type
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
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        /// <remarks/>
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        /// <remarks/>
        public string encryptedPassword
        {
            get
            {
                return this.encryptedPasswordField;
            }
            set
            {
                this.encryptedPasswordField = value;
            }
        }

        /// <remarks/>
        public string question
        {
            get
            {
                return this.questionField;
            }
            set
            {
                this.questionField = value;
            }
        }

        /// <remarks/>
        public string answer
        {
            get
            {
                return this.answerField;
            }
            set
            {
                this.answerField = value;
            }
        }
    }

    #endregion
}
