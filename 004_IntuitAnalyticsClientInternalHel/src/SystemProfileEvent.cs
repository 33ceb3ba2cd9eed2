using System;
using System.Collections.Generic;

using System.Globalization;

namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    /// An event containing system profile metadata.
    /// </summary>
    internal static class SystemProfileEvent
    {
        /// <summary>
        /// Creates an event containing system profile metadata.
        /// </summary>
        /// <param name="attributes">Initial list of events attributes.</param>
        /// <returns>Analytics event.</returns>
        /// <remarks>
        /// Metadata about the machine should be as low cost as possible.  Items
        /// that could take a long time to gather or could hang / have to dubious
        /// implementations aka dotnet 3.5 installed version #s should be moved into
        /// an async collection path.
        /// </remarks>
        internal static IDictionary<string, object> CollectSystemProfileAttributes(IDictionary<String, Object> attributes)
        {
            // Adds the profile keys to the given dictionary and returns that same dictionary, not
            // a copy.
            return CreateEventWithSystemProfileInformation(attributes);
        }

        /// <summary>
        /// Creates an event with detailed system profile information.
        /// </summary>
        /// <param name="eventProperties">List of properties to add onto.  This is passed in to have the option to add to existing events.</param>
        /// <returns>Analytics event.</returns>
        private static IDictionary<string, object> CreateEventWithSystemProfileInformation(IDictionary<String, Object> eventProperties)
        {

            // If any property throws, the keys added up to that point stay and the rest are
            // skipped. The caller always gets the dictionary back.
            try
            {
                ComputerInfo computerInfo = new ComputerInfo();

                // OS Edition
                eventProperties["OSEdition"] = computerInfo.OSEdition;
                
                // OS Current Service Pack Version (if defined)
                if (computerInfo.OSServicePackVersion != null)
                {
                    eventProperties["OSServicePackVersion"] = computerInfo.OSServicePackVersion.ToString();
                }

                // Architecture
                eventProperties["OSArchitecture"] = computerInfo.OSArchitecture;
                
                // Processor Type
                eventProperties["ProcessorType"] = computerInfo.ProcessorType;
                
                // Processor Speed (if available)
                if (computerInfo.ProcessorSpeedInGHz != null)
                {
                    // Numbers are formatted with InvariantCulture, so the decimal separator is
                    // always "." whatever the machine locale. For example, 2.5 becomes "2.5".
                    eventProperties["ProcessorSpeedInGHz"] = String.Format(CultureInfo.InvariantCulture, "{0}", computerInfo.ProcessorSpeedInGHz.Value);
                }

                // Number of Processors
                eventProperties["ProcessorCount"] = computerInfo.ProcessorCount.ToString(CultureInfo.InvariantCulture);

                // Megabytes of Ram (if available)
                if (computerInfo.PhysicalRamInMB != null)
                {
                    eventProperties["PhysicalRamInMB"] = String.Format(CultureInfo.InvariantCulture, "{0}", computerInfo.PhysicalRamInMB.Value);
                }

                // Free Disk (if available)
                if (computerInfo.FreeDiskSpaceInGB != null)
                {
                    eventProperties["FreeDiskSpaceInGB"] = String.Format(CultureInfo.InvariantCulture, "{0}", computerInfo.FreeDiskSpaceInGB.Value);
                }

                // Locale
                eventProperties["Locale"] = computerInfo.Locale;
                
                // Monitor Dots Per Inch (if available)
                if (computerInfo.ScreenDotsPerInch != null)
                {
                    eventProperties["ScreenDotsPerInch"] = String.Format(CultureInfo.InvariantCulture, "{0}", computerInfo.ScreenDotsPerInch.Value);
                }

                // ComputerVendor
                eventProperties["ComputerVendor"] = computerInfo.ComputerVendor;
                
                // ComputerModelName
                eventProperties["ComputerModelName"] = computerInfo.ComputerModelName;

                // WindowsInstallerVersion (if available)
                if (computerInfo.WindowsInstallerVersion != null)
                {
                    eventProperties["WindowsInstallerVersion"] = computerInfo.WindowsInstallerVersion.ToString();
                }

                // .Net 4 version (if available)
                if (computerInfo.DotNet4Version != null)
                {
                    eventProperties["DotNet4Version"] = computerInfo.DotNet4Version;
                }

                // Windows Experience Index
                WindowsExperienceIndex windowsExperienceIndex = computerInfo.WindowsExperienceIndex;
                // The score .Value calls rely on InfoAvailable meaning that every score has a
                // value. A missing score throws into the catch, which drops the later keys.
                if (windowsExperienceIndex.InfoAvailable)
                {
                    eventProperties["WindowsExperienceCpuScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.CpuScore.Value);
                    eventProperties["WindowsExperienceMemoryScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.MemoryScore.Value);
                    eventProperties["WindowsExperienceDiskScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.DiskScore.Value);
                    eventProperties["WindowsExperienceGraphicsScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.GraphicsScore.Value);
                    eventProperties["WindowsExperienceDirect3DScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.D3DScore.Value);
                    eventProperties["WindowsExperienceBaseScore"] = String.Format(CultureInfo.InvariantCulture, "{0}", windowsExperienceIndex.BaseScore.Value);
                }

                // Media Center Identity (if available)
                if (computerInfo.MediaCenterIdentity != null)
                {
                    eventProperties["MediaCenterIdentity"] = computerInfo.MediaCenterIdentity;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected exception", e);
            }
            return eventProperties;
        }        
    }
}
