// Stand-in for the software-delivery client (Intuit.Spc.Esd.WinClient.Api): the application descriptor
// read from the product's SkinnableUX.xml, and the registrations and update settings of the delivery
// framework, kept in the local file <LocalApplicationData>/Intuit/Delivery/registrations.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Intuit.Spc.Map.Features.Reporter;

namespace Intuit.Spc.Esd.WinClient.Api
{
    public class BaseException : Exception
    {
        public BaseException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class GeneralException : BaseException
    {
        public GeneralException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class UXSettings
    {
        public string AppIconLocation { get; set; }

        public string BannerImageLocation { get; set; }
    }

    public class ComponentDescriptor
    {
        public ComponentDescriptor(string name, string domain, string id, string displayName, string version)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name { get; private set; }

        public string DisplayName { get; private set; }
    }

    /// <summary>
    /// An application as SkinnableUX.xml describes it:
    /// &lt;SkinnableUX ApplicationId=".." Domain=".." Version=".."&gt;&lt;Component Name=".." DisplayName=".." /&gt;...
    /// </summary>
    public class ApplicationDescriptor
    {
        private ApplicationDescriptor()
        {
            Components = new List<ComponentDescriptor>();
            UXSettings = new UXSettings();
        }

        public string ApplicationId { get; private set; }

        public string Domain { get; private set; }

        public string Version { get; private set; }

        public List<ComponentDescriptor> Components { get; private set; }

        public UXSettings UXSettings { get; private set; }

        public static string GetApplicationIdFromXmlFile(string file)
        {
            return FromXmlFile(file).ApplicationId;
        }

        /// <summary>
        /// Reads the descriptor; a missing file throws FileNotFoundException, a file that is no
        /// descriptor a GeneralException.
        /// </summary>
        public static ApplicationDescriptor FromXmlFile(string file)
        {
            string path = file.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Application descriptor not found", path);
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(path);
            }
            catch (XmlException e)
            {
                throw new GeneralException(string.Format("{0} is not an application descriptor", path), e);
            }
            XmlElement root = document.DocumentElement;
            if (root.Name != "SkinnableUX" || root.GetAttribute("ApplicationId").Length == 0)
            {
                throw new GeneralException(string.Format("{0} is not an application descriptor", path));
            }
            ApplicationDescriptor descriptor = new ApplicationDescriptor();
            descriptor.ApplicationId = root.GetAttribute("ApplicationId");
            descriptor.Domain = root.GetAttribute("Domain");
            descriptor.Version = root.GetAttribute("Version");
            foreach (XmlElement component in root.SelectNodes("Component"))
            {
                string name = component.GetAttribute("Name");
                descriptor.Components.Add(new ComponentDescriptor(name, descriptor.Domain, name, component.GetAttribute("DisplayName"), descriptor.Version));
            }
            return descriptor;
        }
    }

    /// <summary>
    /// Registers applications with the delivery framework.
    /// </summary>
    public static class RegistrationManager
    {
        internal static string RegistrationsFile
        {
            get
            {
                return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intuit"), "Delivery"), "registrations.xml");
            }
        }

        internal static XmlDocument Load()
        {
            XmlDocument document = new XmlDocument();
            if (File.Exists(RegistrationsFile))
            {
                document.Load(RegistrationsFile);
            }
            else
            {
                document.AppendChild(document.CreateElement("Registrations"));
            }
            return document;
        }

        internal static XmlElement Find(XmlDocument document, string applicationId)
        {
            foreach (XmlElement app in document.DocumentElement.SelectNodes("Application"))
            {
                if (app.GetAttribute("Id") == applicationId)
                {
                    return app;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes or replaces the application's registration with its components and artwork.
        /// </summary>
        public static void Register(ApplicationDescriptor descriptor)
        {
            XmlDocument document = Load();
            XmlElement old = Find(document, descriptor.ApplicationId);
            XmlElement app = document.CreateElement("Application");
            app.SetAttribute("Id", descriptor.ApplicationId);
            app.SetAttribute("Domain", descriptor.Domain);
            app.SetAttribute("Version", descriptor.Version);
            app.SetAttribute("AppIcon", descriptor.UXSettings.AppIconLocation);
            app.SetAttribute("Banner", descriptor.UXSettings.BannerImageLocation);
            app.SetAttribute("AutoUpdateSetting", old == null ? Configuration.AutomaticUpdateSetting.AllSkip.ToString() : old.GetAttribute("AutoUpdateSetting"));
            app.SetAttribute("Registered", DateTime.Now.ToString("o"));
            foreach (ComponentDescriptor component in descriptor.Components)
            {
                XmlElement c = document.CreateElement("Component");
                c.SetAttribute("Name", component.Name);
                c.SetAttribute("DisplayName", component.DisplayName);
                app.AppendChild(c);
            }
            if (old != null)
            {
                document.DocumentElement.ReplaceChild(app, old);
            }
            else
            {
                document.DocumentElement.AppendChild(app);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(RegistrationsFile));
            document.Save(RegistrationsFile);
        }
    }
}

namespace Intuit.Spc.Esd.WinClient.Api.Configuration
{
    public enum AutomaticUpdateSetting
    {
        AllSkip,
        DownloadThenPrompt,
        Manual
    }

    /// <summary>
    /// The update settings of one registered application, as read from the registrations file.
    /// </summary>
    public class ApplicationSettings
    {
        public ApplicationSettings(AutomaticUpdateSetting setting)
        {
            AutoUpdateSetting = setting;
        }

        public AutomaticUpdateSetting AutoUpdateSetting { get; set; }
    }

    public static class ConfigurationManager
    {
        public static ApplicationSettings GetSettings(string applicationId)
        {
            XmlElement app = RegistrationManager.Find(RegistrationManager.Load(), applicationId);
            if (app == null)
            {
                throw new GeneralException(string.Format("Application {0} is not registered", applicationId));
            }
            AutomaticUpdateSetting setting;
            Enum.TryParse(app.GetAttribute("AutoUpdateSetting"), out setting);
            return new ApplicationSettings(setting);
        }
    }
}

namespace Intuit.Spc.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// The update manager of one application: nothing here asks it for updates.
    /// </summary>
    public class UpdateManagerUX
    {
        public UpdateManagerUX(string applicationId)
        {
        }
    }
}

namespace Intuit.Spc.Esd.WinClient.Api.Install
{
    public static class ProblemReporter
    {
        /// <summary>
        /// An appender that adds the delivery registrations to a problem report.
        /// </summary>
        public static IReportAppender CreateReportAppender()
        {
            return new RegistrationsAppender();
        }

        private class RegistrationsAppender : IReportAppender
        {
            public void AppendToReport(ProblemReport report)
            {
                if (File.Exists(RegistrationManager.RegistrationsFile))
                {
                    report.AddAttachment(RegistrationManager.RegistrationsFile);
                }
            }
        }
    }
}
