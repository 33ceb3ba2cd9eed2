/*
 * Supplies layout values for interview controls from two JSON files embedded in this assembly: a
 * control style sheet and a data type mapping. The static constructor loads both once, before the
 * class is first used. Each file is deserialized through the IJsonSerializer resolved from the IoC
 * container, so that serializer must be registered by then. GetRenderingInformation finds the
 * control entry matching a control type, property id and parent asset. It returns the value of the
 * first screen size entry whose type matches a column count, the data type's mapped size or the
 * data type itself. Load failures are only logged and leave the field null, so lookups then return
 * null.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Config;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Config
{
    public static class LayoutConfigManager
    {
        /// <summary>
        /// Holds the assembly name.
        /// </summary>
        private const string assemblyName = "Intuit.Dalvevik.Quaroria.Fuego.Player";

        #region Interview Layout Configuration

        /// <summary>
        /// Interview Screen Width Variable
        /// </summary>
        public const double InterviewScreenWidth = 670.0;
        /// <summary>
        /// Style Sheet Configuration
        /// </summary>
        private static IGenericLayoutConfig ControlStyleConfiguration;
        /// <summary>
        /// Holds the untyped result of the data type mapping file, whose members are resolved at
        /// run time; it stays null if loading fails.
        /// </summary>
        private static dynamic DataTypeMapping;

        /// <summary>
        /// Initializes the <see cref="LayoutConfigManager"/> class.
        /// </summary>
        static LayoutConfigManager()
        {
            // Each loader catches its own exceptions, so one failing does not stop the other or
            // make the type initializer throw.
            LayoutConfigManager.LoadStyleSheet();
            LayoutConfigManager.LoadDataTypeMappings();
        }

        /// <summary>
        /// Loads the style sheet Json File
        /// </summary>
        private static void LoadStyleSheet()
        {
            try
            {
                var jsonevent = string.Empty;
                Assembly _assembly = Assembly.GetExecutingAssembly();
                // If the resource name is not found, GetManifestResourceStream returns null and
                // the StreamReader constructor throws, so the catch below leaves
                // ControlStyleConfiguration null.
                using (StreamReader reader = new StreamReader(_assembly.GetManifestResourceStream(LayoutConfigManager.assemblyName + ".Config.ControlStyleSheet.json")))
                {
                    jsonevent = reader.ReadToEnd();
                }

                IJsonSerializer jsonserializer = Core.Fondation.Ioc.Resolve<IJsonSerializer>();
                ControlStyleConfiguration = jsonserializer.DeserializeInto(typeof(IGenericLayoutConfig), jsonevent);
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("Failed to load the style sheet", exception);
            }
        }

        /// <summary>
        /// Loads the Datatype Mappings Json File
        /// </summary>
        private static void LoadDataTypeMappings()
        {
            try
            {
                var jsonData = string.Empty;
                Assembly _assembly = Assembly.GetExecutingAssembly();
                using (StreamReader reader = new StreamReader(_assembly.GetManifestResourceStream(LayoutConfigManager.assemblyName + ".Config.DatatypeMapping.json")))
                {
                    jsonData = reader.ReadToEnd();
                }

                IJsonSerializer jsonserializer = Core.Fondation.Ioc.Resolve<IJsonSerializer>();
                // A null target type is passed, so the result takes whatever shape the serializer
                // gives untyped JSON; GetDataTypeSize only indexes it by data type name.
                DataTypeMapping = jsonserializer.DeserializeInto(null, jsonData);
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("Failed to load the style sheet", exception);
            }
        }

        /// <summary>
        /// Gets the data type size.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        private static string GetDataTypeSize(string dataType)
        {
            string dataSize = string.Empty;

            // Returns an empty string when the mapping failed to load, dataType is null or no
            // entry exists for it.
            if (DataTypeMapping != null && dataType != null && DataTypeMapping[dataType] != null)
            {
                dataSize = DataTypeMapping[dataType].ToString();
            }

            return dataSize;
        }

        /// <summary>
        /// Gets the default interaction zone information
        /// </summary>
        public static dynamic GetRenderingInformation(string controlType, string parentAsset, string dataType, string controlProperty, double multiinputColoumns = 0)
        {
            string datasize = string.Empty;
            string parentassetvalue;

            if (ControlStyleConfiguration != null && ControlStyleConfiguration.Controls != null && parentAsset != null)
            {
                foreach (var control in ControlStyleConfiguration.Controls)
                {
                    // This depends only on dataType; an empty result means only a screen size
                    // entry whose Type is itself empty passes the size test below.
                    datasize = GetDataTypeSize(dataType);
                    if (control.Type == controlType && control.Id == controlProperty)
                    {
                        parentassetvalue = control.Parentasset.ToLower();
                        // A '#' in the configured parent asset makes it a case-insensitive suffix
                        // match: with '#group', a parent asset 'MainGroup' matches because
                        // 'maingroup' ends with 'group'. Without '#', the whole name must match,
                        // ignoring case.
                        if ((parentassetvalue.Contains('#') && parentAsset.ToString() != null && parentAsset.ToString().ToLower().EndsWith(parentassetvalue.Replace('#', ' ').Trim())) || parentAsset.ToString().ToLower() == parentassetvalue)
                        {
                            //screensize
                            foreach (var type in control.ScreenSize)
                            {
                                // Screen size entries are tried in file order, and the first entry
                                // passing any of the three tests wins, so entry order sets
                                // priority, not test order. The column test applies only when
                                // multiinputColoumns is positive and compares against its string
                                // form, e.g. 2.0 gives '2'.
                                if (multiinputColoumns > 0 && type.Type == multiinputColoumns.ToString())
                                {
                                    return type.Value;
                                }

                                if (type.Type == datasize)
                                {
                                    return type.Value;
                                }
                                else if (type.Type != null && dataType != null && type.Type.ToString().ToLower() == dataType.ToLower())
                                {
                                    return type.Value;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the configuration is missing, parentAsset is null, or no control and
            // screen size entry match.
            return null;
        }



        #endregion
    }
}
