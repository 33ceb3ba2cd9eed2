/*
 * Round-trips the manifest and encryption parts of the persistence layer. ManifestService acts as
 * a writer that turns document contexts, relationships and security data into XML bytes. A fresh
 * ManifestService then acts as a reader that rebuilds its map and lists from those bytes, so each
 * assertion shows what survives the bytes. AESEncryptionProvider is checked for a round trip, the
 * padded length and rejection of a different key. StringEnum is checked for its string values and
 * for the case rules of Parse.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.Persistence.Tests
{
    public class PersistenceTests
    {
        [Fact]
        public void ManifestWithDocumentsRelationshipsAndSecurityIsReadBack()
        {
            // Only the HOU document names a CFP parent. After reading back it shows as
            // CFPEntityKey "cfp-1", while the CFP document's key stays null.
            DocumentContext hou = new DocumentContext { EntityId = "hou-1", DocumentType = EntityType.HOU, CFPEntityId = "cfp-1", CFPEntityVersion = new DateTime(2026, 1, 2) };
            DocumentContext cfp = new DocumentContext { EntityId = "cfp-1", DocumentType = EntityType.CFP };
            ManifestService writer = new ManifestService();
            writer.IntuitIdentity = "container-guid";
            writer.SecurityData = new SecurityData { Type = "TAX", Version = "1", HashedPassword = "hash", SecurityQuestion = "pet?", HashedAnswer = "ans" };
            // PrepareManifest returns the manifest bytes and also fills EntiyKeyToDocumentMap on
            // the writer, which is why the map can be indexed right after.
            byte[] manifest = writer.PrepareManifest(new List<DocumentContext> { hou, cfp },
                new List<RelationshipContext> { new RelationshipContext { RelationshipType = RelationshipType.HOUToCFP, From = hou, To = cfp } });
            writer.EntiyKeyToDocumentMap["hou-1"].SetAttribute("state", "CA");

            Assert.Contains("<Manifest", Encoding.UTF8.GetString(manifest));

            ManifestService reader = new ManifestService();
            // A new service is used, so nothing on the reader comes from the writer: identity,
            // both documents, the relationship and the security data all come from the bytes.
            reader.LoadManifestDocumentsList(manifest);
            Assert.Equal("container-guid", reader.IntuitIdentity);
            Assert.Equal(2, reader.EntiyKeyToDocumentMap.Count);
            Assert.Equal(EntityType.HOU, reader.EntiyKeyToDocumentMap["hou-1"].EntityType);
            Assert.Equal("cfp-1", reader.EntiyKeyToDocumentMap["hou-1"].CFPEntityKey);
            Assert.Null(reader.EntiyKeyToDocumentMap["cfp-1"].CFPEntityKey);
            Assert.Equal("hou-1", reader.GetDocumentId(EntityType.HOU));
            Assert.Equal("cfp-1", reader.GetDocumentId(EntityType.CFP));
            ManifestRelationship relationship = Assert.Single(reader.ManifestRelationshipList);
            Assert.Equal(RelationshipType.HOUToCFP, relationship.RelationshipType);
            // Relationship ends come back as entity id strings, not as the DocumentContext objects
            // they were built from.
            Assert.Equal("hou-1", relationship.From);
            Assert.Equal("cfp-1", relationship.To);
            Assert.Equal("hash", reader.SecurityData.HashedPassword);
            Assert.Equal("pet?", reader.SecurityData.SecurityQuestion);
        }

        [Fact]
        public void DocumentAttributesSurviveASecondSaveAndKnownDocumentsAreNotDuplicated()
        {
            DocumentContext hou = new DocumentContext { EntityId = "hou-1", DocumentType = EntityType.HOU };
            ManifestService service = new ManifestService();
            // The first PrepareManifest creates the map entry that the attribute calls then
            // change.
            service.PrepareManifest(new List<DocumentContext> { hou }, new List<RelationshipContext>());
            service.EntiyKeyToDocumentMap["hou-1"].SetAttribute("state", "CA");
            service.EntiyKeyToDocumentMap["hou-1"].SetAttribute("drop", "me");
            service.EntiyKeyToDocumentMap["hou-1"].RemoveAttribute("drop");
            // Saving the same document again keeps the existing ManifestDocument and its
            // attributes instead of adding a second entry. The reader therefore finds one document
            // with "state" set and "drop" gone.
            byte[] manifest = service.PrepareManifest(new List<DocumentContext> { hou }, new List<RelationshipContext>());

            ManifestService reader = new ManifestService();
            reader.LoadManifestDocumentsList(manifest);
            ManifestDocument document = Assert.Single(reader.EntiyKeyToDocumentMap).Value;
            Assert.Equal("CA", document.GetAttribute("state"));
            Assert.Null(document.GetAttribute("drop"));
            // GetDocumentId answers an empty string, not null, for a type that has no document.
            Assert.Equal(string.Empty, reader.GetDocumentId(EntityType.CFP));
        }

        [Fact]
        public void AesRoundTripWithTheCallersKey()
        {
            byte[] key = Encoding.ASCII.GetBytes("0123456789abcdef");
            byte[] iv = Encoding.ASCII.GetBytes("fedcba9876543210");
            byte[] plain = Encoding.UTF8.GetBytes("a tax return of more than one block");
            AESEncryptionProvider provider = new AESEncryptionProvider(iv, key);

            byte[] cipher = provider.Encrypt(plain);
            // The 35-byte text fills out to three 16-byte AES blocks, 48 bytes.
            Assert.Equal(48, cipher.Length);
            Assert.NotEqual(plain, new ArraySegment<byte>(cipher, 0, plain.Length));
            Assert.Equal(plain, provider.Decrypt(cipher));
            // Decrypting with another 16-byte key fails with a CryptographicException instead of
            // handing back wrong bytes.
            Assert.ThrowsAny<CryptographicException>(() => new AESEncryptionProvider(iv, Encoding.ASCII.GetBytes("another key 1234")).Decrypt(cipher));
        }

        [Fact]
        public void StringEnumValuesAndParsing()
        {
            Assert.Equal("HOU", StringEnum.GetStringValue(EntityType.HOU));
            Assert.Equal("HOU-CFP", StringEnum.GetStringValue(RelationshipType.HOUToCFP));
            Assert.Equal(EntityType.CFP, StringEnum.Parse(typeof(EntityType), "CFP"));
            // Parse matches the string values exactly by default and returns null when nothing
            // matches; the third argument turns on case-insensitive matching.
            Assert.Null(StringEnum.Parse(typeof(EntityType), "cfp"));
            Assert.Equal(EntityType.CFP, StringEnum.Parse(typeof(EntityType), "cfp", true));
            Assert.Null(StringEnum.Parse(typeof(EntityType), "XYZ"));
        }
    }
}
