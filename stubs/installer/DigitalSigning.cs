// Stand-in for the digital-signature service that checks the installer's signed files. It verifies the
// enveloped XML signature (xmldsig) a file carries against the trusted RSA public key that ships beside
// it as publickey.xml (an RSAKeyValue), and refuses an unsigned, altered or otherwise signed file.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Intuit.Dalvevik.Esd.Core.Common
{
    public class DigitalSigningServiceProvider
    {
        public const string PublicKeyFileName = "publickey.xml";

        private static readonly DigitalSigningServiceProvider s_instance = new DigitalSigningServiceProvider();

        public static DigitalSigningServiceProvider Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// True when the file carries one XML signature over the whole document made with the trusted key.
        /// </summary>
        public bool IsXmlFileSignatureValid(string file)
        {
            string keyFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), PublicKeyFileName);
            if (!File.Exists(keyFile))
            {
                return false;
            }
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.XmlResolver = null;
            document.Load(file);
            XmlNodeList signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1)
            {
                return false;
            }
            SignedXml signedXml = new SignedXml(document);
            signedXml.LoadXml((XmlElement)signatures[0]);
            if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "")
            {
                return false;
            }
            using (RSA key = RSA.Create())
            {
                key.FromXmlString(File.ReadAllText(keyFile));
                return signedXml.CheckSignature(key);
            }
        }

        /// <summary>
        /// True when the folder exists and every signed XML file in it passes IsXmlFileSignatureValid.
        /// </summary>
        public bool verifyInstalledFiles(string folder)
        {
            string localFolder = folder.Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(localFolder))
            {
                return false;
            }
            foreach (string file in Directory.GetFiles(localFolder, "*.xml"))
            {
                if (Path.GetFileName(file) == PublicKeyFileName || !File.ReadAllText(file).Contains(SignedXml.XmlDsigNamespaceUrl))
                {
                    continue;
                }
                if (!IsXmlFileSignatureValid(file))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
