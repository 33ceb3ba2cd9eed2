using System;
using System.IO;
using System.Xml;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// A configuration held in an XML file of the form
    /// &lt;Configuration&gt;&lt;Setting Key="k"&gt;value&lt;/Setting&gt;...&lt;/Configuration&gt;.
    /// A setting's value may itself be XML, which XPath queries read. A missing file reads as
    /// an empty configuration.
    /// </summary>
    public class XmlConfiguration : IBaseConfiguration
    {
        private const string RootElement = "Configuration";
        private const string SettingElement = "Setting";
        private const string KeyAttribute = "Key";

        private readonly XmlDocument myDocument = new XmlDocument();
        private readonly object mySync = new object();

        public XmlConfiguration(string xmlFilePath)
        {
            XmlFilePathProperty = xmlFilePath;
            if (File.Exists(xmlFilePath))
            {
                myDocument.Load(xmlFilePath);
            }
            else
            {
                myDocument.AppendChild(myDocument.CreateElement(RootElement));
            }
        }

        public string XmlFilePathProperty { get; private set; }

        public string GetString(string key, string defaultValue)
        {
            lock (mySync)
            {
                XmlElement setting = Find(key);
                return setting == null ? defaultValue : setting.InnerText;
            }
        }

        public bool GetBoolean(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public void SetString(string key, string value)
        {
            lock (mySync)
            {
                XmlElement setting = Find(key);
                if (setting == null)
                {
                    setting = myDocument.CreateElement(SettingElement);
                    setting.SetAttribute(KeyAttribute, key);
                    myDocument.DocumentElement.AppendChild(setting);
                }
                setting.InnerText = value ?? string.Empty;
            }
        }

        public void SetBoolean(string key, bool value)
        {
            SetString(key, value ? bool.TrueString : bool.FalseString);
        }

        /// <summary>
        /// Reads the node xpath selects in the XML value of key: an attribute's or text node's
        /// value, an element's text. defaultValue when the key, the XML or the node is missing.
        /// </summary>
        public string GetStringUsingXPath(string key, string xpath, string defaultValue)
        {
            XmlDocument value = new XmlDocument();
            lock (mySync)
            {
                XmlElement setting = Find(key);
                if (setting == null)
                {
                    return defaultValue;
                }
                try
                {
                    value.LoadXml(setting.HasChildNodes && setting.FirstChild is XmlElement ? setting.InnerXml : setting.InnerText);
                }
                catch (XmlException)
                {
                    return defaultValue;
                }
            }
            XmlNode node = value.SelectSingleNode(xpath);
            if (node == null)
            {
                return defaultValue;
            }
            return node is XmlElement ? node.InnerText : node.Value;
        }

        /// <summary>
        /// Writes the configuration to its file, making the folder when needed.
        /// </summary>
        public void Store()
        {
            lock (mySync)
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(XmlFilePathProperty));
                Directory.CreateDirectory(folder);
                myDocument.Save(XmlFilePathProperty);
            }
        }

        private XmlElement Find(string key)
        {
            foreach (XmlNode node in myDocument.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == SettingElement && element.GetAttribute(KeyAttribute) == key)
                {
                    return element;
                }
            }
            return null;
        }
    }
}
