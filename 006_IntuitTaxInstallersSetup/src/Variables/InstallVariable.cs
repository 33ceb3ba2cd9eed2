using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A named value of the install: read from config.xml or set while the installer runs.
    /// Its text form is the value's, so a variable can stand where its value is meant.
    /// </summary>
    public class InstallVariable
    {
        private string m_name;
        private object m_value;

        public InstallVariable(string name, object value)
        {
            m_name = name;
            m_value = value;
        }

        public string Name
        {
            get { return m_name; }
        }

        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public override string ToString()
        {
            return m_value == null ? null : m_value.ToString();
        }
    }

    /// <summary>
    /// A variable of the installer run itself (RuntimeVariables in config.xml, PRODUCTCLASS, ADDFEATURE ...).
    /// </summary>
    public class RuntimeVariable : InstallVariable
    {
        public RuntimeVariable(string name, object value) : base(name, value)
        {
        }
    }

    /// <summary>
    /// An MSI property (MSIProperties in config.xml), passed to every package as NAME="value".
    /// </summary>
    public class MsiInstallVariable : InstallVariable
    {
        public MsiInstallVariable(string name, object value) : base(name, value)
        {
        }
    }

    /// <summary>
    /// One Key=Value entry of a section of an INI file written after the install.
    /// </summary>
    public class IniVariable : InstallVariable
    {
        private string m_iniFile;
        private string m_section;

        public IniVariable(string name, object value, string iniFile, string section) : base(name, value)
        {
            m_iniFile = iniFile;
            m_section = section;
        }

        public string IniFile
        {
            get { return m_iniFile; }
        }

        public string Section
        {
            get { return m_section; }
        }
    }

    /// <summary>
    /// One dialog of the InstallUISequence: its name and the names of the screens before and after it.
    /// </summary>
    public class InstallerScreenVariable : InstallVariable
    {
        private string m_previous;
        private string m_next;

        public InstallerScreenVariable(string name, string previous, string next) : base(name, name)
        {
            m_previous = previous;
            m_next = next;
        }

        public string Previous
        {
            get { return m_previous; }
        }

        public string Next
        {
            get { return m_next; }
        }
    }

    /// <summary>
    /// One MSI package of the MSISequence. Its value is the package path.
    /// </summary>
    public class MsiPackageVariable : InstallVariable
    {
        private string m_productCode;
        private int m_installOrder;
        private bool m_showInAddRemove;
        private string m_version;
        private string m_description;
        private string m_commandLineArgs;

        public MsiPackageVariable(string name, string packagePath, string productCode, int installOrder,
            bool showInAddRemove, string version, string description, string commandLineArgs)
            : base(name, packagePath)
        {
            m_productCode = productCode;
            m_installOrder = installOrder;
            m_showInAddRemove = showInAddRemove;
            m_version = version;
            m_description = description;
            m_commandLineArgs = commandLineArgs;
        }

        public string MsiPackagePath
        {
            get { return Value as string; }
        }

        public string MsiProductCode
        {
            get { return m_productCode; }
        }

        public int InstallOrder
        {
            get { return m_installOrder; }
        }

        public bool ShowInAddRemove
        {
            get { return m_showInAddRemove; }
        }

        public string MsiVersion
        {
            get { return m_version; }
        }

        public string Description
        {
            get { return m_description; }
        }

        /// <summary>
        /// Package specific MSI command line: empty passes every MSI property, "none" passes none.
        /// </summary>
        public string CommandLineArgs
        {
            get { return m_commandLineArgs ?? ""; }
        }

        /// <summary>
        /// The package file name without its .msi extension.
        /// </summary>
        public string PublishingPackage { get; set; }
    }

    /// <summary>
    /// An MSP patch downloaded for an installed product.
    /// </summary>
    public class MsiPatchPackageVariable : InstallVariable
    {
        public MsiPatchPackageVariable(string name, string patchPath) : base(name, patchPath)
        {
        }
    }
}
