using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Manifest document representing each document in the IO. This class be used read/update properties of a particular document
    /// and its properties.
    /// </summary>
    public class ManifestDocument
    {
        private EntityType entityType;

        private string entityKey;

        private DateTime entityVersion;

        private string cfpEntityKey;

        private DateTime cfpEntityVersion;

        private Dictionary<string, string> attributes;

        /// <summary>
        /// ManifestDocument class needs to provide default constructor.
        /// </summary>
        public ManifestDocument()
        {
            // attributes is never null after construction, so the attribute methods need no null
            // check.
            attributes = new Dictionary<string, string>();
        }

        /// <summary>
        /// ManifestDocument constructor
        /// </summary>
        /// <param name="docKey">Unique GUID for a document</param>
        public ManifestDocument(string docKey)
        {
            attributes = new Dictionary<string, string>();
            // EntityKey has no setter, so only this constructor and LoadDocument can assign the
            // key.
            this.entityKey = docKey;
        }

        /// <summary>
        /// EventType of document
        /// </summary>
        public EntityType EntityType
        {
            get
            {
                return entityType;
            }
            set
            {
                entityType = value;
            }
        }

        /// <summary>
        /// Unique GUID of the HOU document.
        /// </summary>
        public string EntityKey
        {
            get
            {
                return this.entityKey;
            }
        }

        /// <summary>
        /// Entity Version of the HOU document.
        /// </summary>
        public DateTime EntityVersion
        {
            get
            {
                return this.entityVersion;
            }
        }

        /// <summary>
        /// Unique GUID of the CFP document. This will have a valid value only if the document is CFP.
        /// </summary>
        public string CFPEntityKey
        {
            get
            {
                return this.cfpEntityKey;
            }
            set
            {
                this.cfpEntityKey = value;
            }
        }

        /// <summary>
        /// Entity version of the CFP document.This will have a valid value only if the document is HOU.
        /// </summary>
        public DateTime CFPEntityVersion
        {
            get
            {
                return this.cfpEntityVersion;
            }
            set
            {
                this.cfpEntityVersion = value;
            }
        }

        /// <summary>
        /// Function which gets the value of an attribute provided key.
        /// </summary>
        /// <param name="key">Key string of the attribute</param>
        /// <returns>value of the attribute corresponding to key. Null if key isn't found.</returns>
        public string GetAttribute(string key)
        {
            // A missing key yields null rather than an exception. A null key still throws from the
            // dictionary.
            if (!attributes.ContainsKey(key))
            {
                return null;
            }
            return attributes[key];
        }

        /// <summary>
        /// This function sets the value of the attribute. If key already exists, subsequent calls with same keys will update attributes
        /// with values. If key isn't present then this function adds the key,value pair to attributes.
        /// </summary>
        /// <param name="key">Attribute Key</param>
        /// <param name="value">Attribute value</param>
        public void SetAttribute(string key, string value)
        {
            // Indexer assignment adds or overwrites, so the last value set for a key wins.
            attributes[key] = value;
        }

        /// <summary>
        /// This function removes the attribute provided the key
        /// </summary>
        /// <param name="key">key of the attribute to be removed</param>
        public void RemoveAttribute(string key)
        {
            if (attributes.ContainsKey(key))
            {
                attributes.Remove(key);
            }
        }

        /// <summary>
        /// This function loads the document expressed in Manifest.Document format into DocumentInfo
        /// </summary>
        /// <param name="doc">Manifest.Document type</param>
        internal protected void LoadDocument(Document doc)
        {
            // StringEnum.Parse returns null for an unrecognised string, and unboxing that null to
            // EntityType throws.
            this.entityType = (EntityType)StringEnum.Parse(typeof(EntityType), doc.entityType);
            this.entityKey = doc.entityKey;
            this.entityVersion = doc.entityVer;
            this.cfpEntityKey = doc.cfpEntityKey;
            this.cfpEntityVersion = doc.cfpEntityVer;

            if (doc.attributes != null)
            {
                foreach (KeyValue attr in doc.attributes)
                {
                    // Loaded attributes merge into the existing ones. A key repeated in the XML
                    // keeps its last value.
                    attributes[attr.key] = attr.value;
                }
            }
        }

        /// <summary>
        /// This function provides Manifest.Document in response to read of manifest document.
        /// </summary>
        /// <returns>Manifest.Document</returns>
        internal protected Document SetDocument()
        {
            // Every call restamps entityVersion with the local time, so each saved manifest
            // carries a new version for every document.
            entityVersion = DateTime.Now;
            

            Document document = new Document();
            document.entityKey = entityKey;
            document.entityType = StringEnum.GetStringValue(entityType);
            document.entityVer = entityVersion;
            // XmlSerializer writes entityVer only when entityVerSpecified is true.
            document.entityVerSpecified = true;

            // The CFP key and version are written as a pair and only when a CFP key is present;
            // otherwise both are left out.
            if (!String.IsNullOrEmpty(cfpEntityKey))
            {
                document.cfpEntityKey = cfpEntityKey;
                document.cfpEntityVer = cfpEntityVersion;
                document.cfpEntityVerSpecified = true;
            }
            

            // An empty dictionary gives an empty array, not null, so an empty attributes element
            // is still written.
            document.attributes = new KeyValue[attributes.Count];
            int index = 0;
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                KeyValue keyValuePair = new KeyValue();
                keyValuePair.key = attribute.Key;
                keyValuePair.value = attribute.Value;
                document.attributes[index++] = keyValuePair;
            }
            return document;
        }
    }
}
