using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Manifest relationship representing association of documents. This class be used read/update properties of a particular document
    /// and its properties.
    /// </summary>
    public class ManifestRelationship
    {
        /// <summary>
        /// Manifest Relationship collection
        /// </summary>
        /// <returns></returns>
        public ManifestRelationship()
        {
            // Attributes starts empty, but its public setter can replace it. The attribute methods
            // assume it stays non-null.
            Attributes = new Dictionary<string, string>();
        }

        /// <summary>
        /// This parameterized constructor is used by ManifestService when relationships are populated out of RelationshipContext.
        /// </summary>
        /// <param name="relationshipType"></param>
        /// <param name="sourceEntityId"></param>
        /// <param name="targetEntityId"></param>
        public ManifestRelationship(RelationshipType relationshipType, string sourceEntityId, string targetEntityId)
        {
            Attributes = new Dictionary<string, string>();
            // The ids are stored as given. They are later matched by plain string equality in
            // ManifestService.
            this.RelationshipType = relationshipType;
            this.From = sourceEntityId;
            this.To = targetEntityId;
        }

        /// <summary>
        /// Type of relationship.
        /// </summary>
        public RelationshipType RelationshipType
        { get; set; }

        /// <summary>
        /// Source document entity id.
        /// </summary>
        public string From
        { get; set; }

        /// <summary>
        /// Target document entity id.
        /// </summary>
        public string To
        { get; set; }

        /// <summary>
        /// Attributes collection of ManifestRelationship class.
        /// </summary>
        public Dictionary<string, string> Attributes
        { get; set; }

        /// <summary>
        /// Function to get the value of an attribute provided key.
        /// </summary>
        /// <param name="key">Key value of a pair.</param>
        /// <returns></returns>
        public string GetAttribute(string key)
        {
            // A missing key yields null rather than an exception.
            if (!Attributes.ContainsKey(key))
            {
                return null;
            }

            return Attributes[key];
        }

        /// <summary>
        /// This function sets the value of the atttribute provided key and value. If key already exists, subsequent calls
        /// with same keys will update attributes with values. If key isn't present then this function adds the key,value pair to attributes dictionary.
        /// </summary>
        /// <param name="key">Key value of a pair</param>
        /// <param name="value">Value of a key, value pair</param>
        public void SetAttribute(string key, string value)
        {
           // Indexer assignment adds or overwrites, so the last value set for a key wins.
           Attributes[key] = value;
        }

        /// <summary>
        /// This function removes the attribute provided the key
        /// </summary>
        /// <param name="key">key of the attribute to be removed.</param>
        public void RemoveAttribute(string key)
        {
            if (Attributes.ContainsKey(key))
            {
                Attributes.Remove(key);
            }
        }

        /// <summary>
        /// This function loads relationship from Manifest.Relationship into ManifestRelationship. This function is used internally by ManifestService.
        /// </summary>
        /// <param name="relationship">Manifest.Relationship</param>
        internal protected void LoadRelationship(Relationship relationship)
        {
            // An unrecognised relationshipType string makes Parse return null, and the unboxing
            // cast then throws.
            this.RelationshipType = (RelationshipType)StringEnum.Parse(typeof(RelationshipType), relationship.relationshipType);
            this.From = relationship.from;
            this.To = relationship.to;

            if (relationship.attributes != null)
            {
                foreach (KeyValue attr in relationship.attributes)
                {
                    // Loaded attributes merge into the existing ones. A key repeated in the XML
                    // keeps its last value.
                    Attributes[attr.key] = attr.value;
                }
            }
        }

        /// <summary>
        /// This function sets relationship to Manifest.Relationship. This function is used internally by ManifestService.
        /// </summary>
        /// <returns rName="relationship">Manifest.Relationship</returns>
        internal protected Relationship SetRelationship()
        {
            Relationship relationship = new Relationship();
            relationship.from = this.From;
            relationship.to = this.To;
            relationship.relationshipType = StringEnum.GetStringValue(this.RelationshipType);

            // An empty dictionary gives an empty array, so an empty attributes element is still
            // written. The order follows dictionary enumeration.
            relationship.attributes = new KeyValue[Attributes.Count];
            int index = 0;
            foreach (KeyValuePair<string, string> attribute in Attributes)
            {
                KeyValue keyVal = new KeyValue();
                keyVal.key = attribute.Key;
                keyVal.value = attribute.Value;

                relationship.attributes[index++] = keyVal;
            }
            return relationship;
        }
    }
}
