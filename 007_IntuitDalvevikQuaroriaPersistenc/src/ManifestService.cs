using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using System.Linq;

namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Manifest service class which handles security and Manifest.xml generation.
    /// </summary>
    public class ManifestService
    {
        /// <summary>
        /// Manifest document name
        /// </summary>
        public static string ManifestName = "manifest.xml";

        /// <summary>
        /// Identities start empty, and empty identities are not written to the manifest.
        /// </summary>
        private string intuitIdentity = string.Empty;
        private string cfpIntuitIdentity = string.Empty;

        /// <summary>
        /// Keyed by document entityKey, with at most one entry per key.
        /// </summary>
        private Dictionary<String, ManifestDocument> entiyKeyToDocumentMap;

        private List<ManifestRelationship> manifestRelationshipList;

        private SecurityData securityNodeData;


        /// <summary>
        /// Constructor of ManifestService. Constructor is marked as internal no one oustide Container
        /// class can create an instance of ManifestService
        /// </summary>
        internal protected ManifestService()
        {
            entiyKeyToDocumentMap = new Dictionary<string, ManifestDocument>();
            manifestRelationshipList = new List<ManifestRelationship>();
        }

        /// <summary>
        /// Uni GUID of the IO container. Property will be null until the file is successfully saved once.
        /// </summary>
        public string IntuitIdentity
        {
            get
            {
                return intuitIdentity;
            }
            set
            {
                intuitIdentity = value;
            }
        }

        /// <summary>
        /// Uni GUID of the associated CFP. This is added only if the IO container is CFP Operational.
        /// </summary>
        public string CFPIntuitIdentity
        {
            get
            {
                return cfpIntuitIdentity;
            }
            set
            {
                cfpIntuitIdentity = value;
            }
        }

        /// <summary>
        /// This property provides dictionary of all the documents in IO container. Key of dictionary will be entityId (Uni GUID of document
        /// in IO) and value will be manifest document which encapsulates information of the document.
        /// </summary>
        public Dictionary<String, ManifestDocument> EntiyKeyToDocumentMap
        {
            get
            {
                return entiyKeyToDocumentMap;
            }
            internal set
            {
                entiyKeyToDocumentMap = value;
            }
        }

        /// <summary>
        /// This property provides information related to IO password security.
        /// </summary>
        public SecurityData SecurityData
        {
            get
            {
                return securityNodeData;
            }
            internal set
            {
                securityNodeData = value;
            }
        }

        /// <summary>
        ///  This property provides list of all the relationships in IO container.
        /// </summary>
        public List<ManifestRelationship> ManifestRelationshipList
        {
            get
            {
                return manifestRelationshipList;
            }
            internal set
            {
                manifestRelationshipList = value;
            }
        }

        /// <summary>
        /// This function is responsible for updating manifest document list and manifest relationship list. Once
        /// the manifest list and reletionship list is update this function proceeds with gerating manifest byte[] out of these list
        /// which will written into byte[].
        /// </summary>
        /// <param name="containerDocuments"></param>
        /// <param name="containerRelationships"></param>
        /// <returns>byte[] containing serialized manifest content which to be written into IO container.</returns>
        internal protected byte[] PrepareManifest(List<DocumentContext> containerDocuments, List<RelationshipContext> containerRelationships)
        {
            Logger.Instance().Info("FileIO.ManifestService.PrepareManifest.Start");
            // Update manifest document dictionary.
            foreach (DocumentContext documentContext in containerDocuments)
            {
                // CreateDocument returns null for keys already in the map. Existing entries
                // therefore keep their type, CFP key and CFP version, and only new entity ids are
                // added.
                ManifestDocument doc = CreateDocument(documentContext.EntityId); // CreateDocument will check for the existance of the document in manifest

                if (doc != null)
                {
                    doc.EntityType = documentContext.DocumentType;

                    // CFP key and version are taken from the context only for HOU documents.
                    if (documentContext.DocumentType == EntityType.HOU)
                    {
                        doc.CFPEntityKey = documentContext.CFPEntityId;
                        doc.CFPEntityVersion = documentContext.CFPEntityVersion;
                    }
                    UpdateManifestDocumentsList(doc);
                }
            }

            // Update manifest relationship list
            foreach (RelationshipContext relationshipContext in containerRelationships)
            {
                // A relationship matching an existing one on type, From and To is not added again.
                UpdateManifestRelationsList(relationshipContext);
            }

            // Create manifest from documents and relationship list. At this point Manifest object is ready.
            Manifest manifestCreated = CreateManifestFromDocumentsList();

            // Serialize the manifest object into byte[].
            Logger.Instance().Info("FileIO.ManifestService.PrepareManifest.End");
            // The output also carries the identities and security data set or loaded earlier.
            // Every document's entityVersion is restamped during serialization.
            return ManifestObjectToByteArray(manifestCreated);
        }

        /// <summary>
        /// This function loads the serialized manifest content into document and relationship list.
        /// </summary>
        /// <param name="manifestContent"></param>
        internal protected void LoadManifestDocumentsList(byte[] manifestContent)
        {
            Logger.Instance().Info("FileIO.ManifestService.LoadManifestDocumentsList.Start");
            // Convert manifest bytes into required manifest object.
            Manifest manifestObject = ByteArrayToManifestObject(manifestContent);

            // convert manifest onject to list object. 
            if (manifestObject != null)
            {
                // Clear maps of documents and relationshipHip.
                entiyKeyToDocumentMap.Clear();
                // Documents and relationships are reset only after deserialization produced a
                // Manifest. If Deserialize throws, the previous state is left intact.
                manifestRelationshipList.Clear();

                // An empty identity in the file does not overwrite the current value, so an
                // identity from an earlier load or assignment survives.
                if (!String.IsNullOrEmpty(manifestObject.intuitIdentity))
                {
                    intuitIdentity = manifestObject.intuitIdentity;
                }

                if (!String.IsNullOrEmpty(manifestObject.cfpIntuitIdentity))
                {
                    cfpIntuitIdentity = manifestObject.cfpIntuitIdentity;
                }


                // Without a security node, any previously held SecurityData is kept.
                if (manifestObject.security != null)
                {
                    SecurityData security = new SecurityData();
                    security.LoadSecurityInformation(manifestObject.security);
                    SecurityData = security;
                }

                // Load document list values.
                if (manifestObject.documents != null)
                {
                    foreach (Document document in manifestObject.documents)
                    {
                        ManifestDocument manifestDoc = new ManifestDocument();
                        manifestDoc.LoadDocument(document);

                        // If entityKey repeats in the XML, the last document wins. A null
                        // entityKey throws from the dictionary.
                        entiyKeyToDocumentMap[document.entityKey] = manifestDoc;
                    }
                }

                // Load relationship list values.
                if (manifestObject.relationships != null)
                {
                    foreach (Relationship relationship in manifestObject.relationships)
                    {
                        ManifestRelationship manifestRelationship = new ManifestRelationship();
                        manifestRelationship.LoadRelationship(relationship);

                        // Relationships are appended without de-duplication, so duplicates in the
                        // file stay duplicated.
                        manifestRelationshipList.Add(manifestRelationship);
                    }
                }
            }
            Logger.Instance().Info("FileIO.ManifestService.LoadManifestDocumentsList.End");
        }

        /// <summary>
        /// This function gets relationship document entity id based on document type.If docType is HOU then returns the first
        /// entityId that corressponds to CFP. If docType is CFP then returns the first entityId that corresponds to HOU. 
        /// </summary>
        /// <param name="docType"></param>
        /// <returns></returns>
        internal protected string GetDocumentId(EntityType docType)
        {
            Logger.Instance().Info("FileIO.ManifestService.GetDocumentId.Start");
            // Returns the key of the first document whose EntityType equals docType, in dictionary
            // enumeration order, or String.Empty when none matches.
            foreach (KeyValuePair<String, ManifestDocument> entityManifestDocPair in entiyKeyToDocumentMap)
            {
                if (entityManifestDocPair.Value.EntityType == docType)
                {
                    Logger.Instance().Info("FileIO.ManifestService.GetDocumentId.ReturningKey: " + entityManifestDocPair.Key);
                    return entityManifestDocPair.Key;
                }
            }

            Logger.Instance().Info("FileIO.ManifestService.GetDocumentId.ReturningEmptyKey");
            return String.Empty;
        }

        /// <summary>
        /// This function creates manifest document if entityKey doesn't already exist in IO container.
        /// </summary>
        /// <param name="entityKey">Unique document GUID in IO container.</param>
        /// <returns>Return null if the entityKey already exist in Manifest</returns>
        private ManifestDocument CreateDocument(string entityKey)
        {
            // A null entityKey throws from ContainsKey.
            if (!entiyKeyToDocumentMap.ContainsKey(entityKey))
            {
                return new ManifestDocument(entityKey);
            }
            return null;
        }

        /// <summary>
        /// This function updates the document entry in manifest. If provided document is already present which means updating info related to
        /// same don't update the manifest. 
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool UpdateManifestDocumentsList(ManifestDocument doc)
        {
            if (doc == null)
            {
                return false;
            }

            Logger.Instance().Info("FileIO.ManifestService.UpdateManifestDocumentsList.EntityKey: " + doc.EntityKey);
            // An existing entry is never replaced; only unseen keys are added.
            if (!entiyKeyToDocumentMap.ContainsKey(doc.EntityKey))
            {
                entiyKeyToDocumentMap[doc.EntityKey] = doc;
            }

            return true;
        }

        /// <summary>
        /// This function updates relationsList with new relationships provided in relationshipContext. If the relationship with same
        /// from and to already exists then the existing relationship will be updated with new attributes.
        /// </summary>
        /// <param name="relationshipContext"></param>
        private void UpdateManifestRelationsList(RelationshipContext relationshipContext)
        {
            // From and To must be non-null, since their EntityId is read for every comparison.
            ManifestRelationship relationship = manifestRelationshipList.FirstOrDefault(item => item.RelationshipType == relationshipContext.RelationshipType &&
                                                   item.From == relationshipContext.From.EntityId && 
                                                   item.To == relationshipContext.To.EntityId);

            if (relationship == null)
            {
                relationship = new ManifestRelationship(relationshipContext.RelationshipType, 
                                                        relationshipContext.From.EntityId, 
                                                        relationshipContext.To.EntityId);
                
                manifestRelationshipList.Add(relationship);
            }

            // As of now attributes are not part of relationship, hence skipping the upadation of the same.

        }

        /// <summary>
        /// This function creates manifest object from document and relationship list. This function returns manifest object.
        /// </summary>
        /// <returns>Manifest object out of document and relationship list </returns>
        private Manifest CreateManifestFromDocumentsList()
        {
            Logger.Instance().Info("FileIO.ManifestService.CreateManifestFromDocumentsList.Start");
            Manifest manifest = new Manifest();

            //Update container identity
            if (!String.IsNullOrEmpty(intuitIdentity))
            {
                manifest.intuitIdentity = intuitIdentity;
            }

            //Update CFP identity
            if (!String.IsNullOrEmpty(cfpIntuitIdentity))
            {
                manifest.cfpIntuitIdentity = cfpIntuitIdentity;
            }

            //Update Security node
            if (securityNodeData != null)
            {
                // The property and field refer to the same object, so this is non-null here.
                manifest.security = SecurityData.SetSecurity();
            }

            //Update Documents node
            if (entiyKeyToDocumentMap.Count > 0)
            {
                // With no documents, the documents element is omitted entirely rather than written
                // empty. CreateManifestRelation does the same for relationships.
                manifest.documents = new Document[entiyKeyToDocumentMap.Count];

                int index = 0;

                foreach (KeyValuePair<String, ManifestDocument> entityManifestDocPair in entiyKeyToDocumentMap)
                {
                    // SetDocument restamps each document's entityVersion as a side effect.
                    manifest.documents[index++] = entityManifestDocPair.Value.SetDocument();
                }
            }


            //Update Relationship node
            CreateManifestRelation(manifest);

            Logger.Instance().Info("FileIO.ManifestService.CreateManifestFromDocumentsList.End");

            return manifest;
        }

        /// <summary>
        /// This function creates manifest relationship list based on relationship list
        /// </summary>
        /// <param name="manifest"></param>
        private void CreateManifestRelation(Manifest manifest)
        {
            if (manifestRelationshipList.Count > 0)
            {
                manifest.relationships = new Relationship[manifestRelationshipList.Count];
                int index = 0;
                foreach (ManifestRelationship relationship in manifestRelationshipList)
                {
                    manifest.relationships[index++] = relationship.SetRelationship();
                }
            }
        }

        /// <summary>
        /// This function converts manifest object into byte[] using serialization.
        /// </summary>
        /// <param name="obj">object in which Manifest is serialized</param>
        /// <returns>byte[] of serialized manifest content.</returns>
        private byte[] ManifestObjectToByteArray(Manifest obj)
        {
            Logger.Instance().Info("FileIO.ManifestService.ManifestObjectToByteArray.Start");
            byte[] byteArray = null;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // This constructor overload is cached by the framework, so constructing a
                // serializer per call does not regenerate the serialization assembly each time.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Manifest));
                Logger.Instance().Info("FileIO.ManifestService.ManifestObjectToByteArray.XmlSerializer");
                xmlSerializer.Serialize(memoryStream, obj);
                byteArray = memoryStream.ToArray();
            }

            Logger.Instance().Info("FileIO.ManifestService.ManifestObjectToByteArray.End");
            return byteArray;
        }

        /// <summary>
        /// This function converts byte[] into Manifest object using deserialization.
        /// </summary>
        /// <param name="bytes">serialized manifest content.</param>
        /// <returns>Object of class manifest which when read gives the entire list of documents and relationships in IO container</returns>
        private Manifest ByteArrayToManifestObject(byte[] bytes)
        {
            Logger.Instance().Info("FileIO.ManifestService.ByteArrayToManifestObject.Start");        
            Manifest manifestObject = null;

            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(bytes))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Manifest));
                Logger.Instance().Info("FileIO.ManifestService.ByteArrayToManifestObject.XmlSerializer");
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // With DTDs prohibited and no resolver, a DOCTYPE in the manifest makes reading
                // fail instead of expanding entities or fetching external resources.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(memoryStream, readerSettings))
                {
                    // Malformed XML or an unexpected root element surfaces as an
                    // InvalidOperationException from Deserialize.
                    manifestObject = xmlSerializer.Deserialize(xmlReader) as Manifest;
                }
            }

            Logger.Instance().Info("FileIO.ManifestService.ByteArrayToManifestObject.End");
            return manifestObject;
        }

    }
}
