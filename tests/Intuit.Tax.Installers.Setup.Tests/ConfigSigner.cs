/*
 * Re-signs an XML file. It loads the file with whitespace kept and drops any top-level xmldsig
 * Signature elements. It then appends an enveloped signature over the whole document made with the
 * given RSA key, saves the file, and writes the key's public part as publickey.xml in the same
 * folder.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Intuit.Tax.Installers.Setup.Tests
{
    /// <summary>
    /// Signs a config.xml again (enveloped xmldsig over the whole document) and writes the public key beside it,
    /// as the installer's signature check expects.
    /// </summary>
    internal static class ConfigSigner
    {
        public static void Sign(string file, RSA key)
        {
            XmlDocument document = new XmlDocument();
            // Whitespace is kept because the digest covers the document's text nodes, so
            // reformatting would change what is signed.
            document.PreserveWhitespace = true;
            document.Load(file);
            // Copies the children into a list first, since removing nodes while enumerating the
            // live ChildNodes would skip some.
            foreach (XmlNode old in new System.Collections.Generic.List<XmlNode>(document.DocumentElement.ChildNodes.Cast<XmlNode>()))
            {
                if (old.LocalName == "Signature" && old.NamespaceURI == SignedXml.XmlDsigNamespaceUrl)
                {
                    document.DocumentElement.RemoveChild(old);
                }
            }
            SignedXml signedXml = new SignedXml(document);
            signedXml.SigningKey = key;
            // An empty URI references the whole document. The enveloped transform leaves the
            // Signature element itself out of the digest.
            Reference reference = new Reference("");
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();
            document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            document.Save(file);
            // ToXmlString(false) exports only the public parameters, never the private key.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), "publickey.xml"), key.ToXmlString(false));
        }
    }
}
