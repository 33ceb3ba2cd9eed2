/*
 * Helpers for tax-dev mode: configuration flags that gate the formset selection dialog, an edition
 * check, a shortened engine version string, and a directory scan that finds form folders.
 * findFormsetsInDir visits the main folder first, then every other subfolder except main and
 * ttwin. It recurses through their children, skipping any folder named forms, and collects the ttx
 * form path for non-Biz editions or the bpm path for Biz. A path is kept only when that folder
 * exists and is not empty.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.Service.Delivery;
using Intuit.Dalvevik.Quaroria.Kernel.Config;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup
{
    public static class TaxDevTools
    {
        public const string ttxFormSubdirectoryPath = @"forms\win\per\ttx";
        public const string bizFormSubdirectoryPath = @"forms\win\per\bpm";

        /// <summary>
        /// Results come in this order: hits under main first, then other subfolders in
        /// GetDirectories order, each scanned depth-first. For example, base\main\forms\win\per\ttx
        /// holding files is returned first. A missing basePath throws DirectoryNotFoundException,
        /// which is an IOException, so the method returns an empty list.
        /// </summary>
        public static List<string> findFormsetsInDir(string basePath)
        {
            try
            {
                DirectoryInfo baseDirInfo = new DirectoryInfo(basePath);

                string mainDirectoryPath = Path.Combine(basePath, "main");
                var subDirectories = new List<DirectoryInfo>();


                DirectoryInfo mainDirectoryInfo = new DirectoryInfo(mainDirectoryPath);
                if (mainDirectoryInfo.Exists)
                {
                    subDirectories.Add(mainDirectoryInfo);
                }

                var otherSubFolders = baseDirInfo.GetDirectories();
                otherSubFolders = removeGivenDirectoryFromList(otherSubFolders, "main");

                // Remove ttwin folders
                otherSubFolders = removeGivenDirectoryFromList(otherSubFolders, "ttwin");

                subDirectories.AddRange(otherSubFolders);

                // Select is lazy, so the recursive scan only runs when ToList forces it. That is
                // still inside the try, so IOExceptions from the scan are caught too.
                var formDirectories = subDirectories.Select(recursiveScanForForms);
                var uniqueDirectoryPaths = formDirectories.SelectMany(x => x).ToList();
                return uniqueDirectoryPaths;

            }
            catch (System.IO.IOException)
            {
                return new List<string>();
            }
        }


        public static string GetEngineCompatibilityString()
        {
#pragma warning disable 0618
            // Suppresses warning 0618 (obsolete member) only around the TpsVersionString access.
            string tpsVersionString = Ioc.TryResolve<IDeliveryService>().TpsVersionString;
#pragma warning restore 0618
            return String.Join(".", tpsVersionString.Split('.').Take(3));
        }
        public static bool IsTaxDevMode()
        {
            // Defaults to false when the attribute is absent.
            return ConfigManager.GetBoolean(ConfigConst.ProductAttributes, "Attributes.TaxDev", false);
        }

        public static bool FormsetSelectionEnabled
        {
            get
            {
                // Defaults to true, so in tax-dev mode the selection dialog appears unless the
                // preference has been set to false.
                return ConfigManager.GetBoolean(ConfigConst.WntaPreferences, "TurboTax.App.TaxDev.FormsetSelectionEnabled", true);
            }

            set
            {
                ConfigManager.SetBoolean(ConfigConst.WntaPreferences, "TurboTax.App.TaxDev.FormsetSelectionEnabled", value);
            }
        }

        public static bool IsBizProduct
        {
            get
            {
                // Resolves the entitlement service on every read, and the scan reads this twice
                // per directory.
                return Ioc.Resolve<IEntitlementService>().EntitledEdition == VariantConst.EditionNames.BizOnline;
            }
        }

        /// <summary>
        /// Returns an empty list for a missing or empty directory. Otherwise it adds this folder's
        /// form path when present, then recurses into children other than folders named forms, so
        /// the scan never descends into a forms tree.
        /// </summary>
        private static List<string> recursiveScanForForms(DirectoryInfo dirInfo)
        {
            var output = new List<string>();

            if (!dirInfo.Exists || !dirInfo.EnumerateFileSystemInfos().Any())
            {
                return output;
            }

            string currDirPath = dirInfo.FullName;

            if (!IsBizProduct && ContainsFormsDir(currDirPath, ttxFormSubdirectoryPath))
            {
                output.Add(Path.Combine(dirInfo.FullName, ttxFormSubdirectoryPath));
            }

            if (IsBizProduct && ContainsFormsDir(currDirPath, bizFormSubdirectoryPath))
            {
                output.Add(Path.Combine(dirInfo.FullName, bizFormSubdirectoryPath));
            }

            var listOfSubfolders = dirInfo.GetDirectories();
            listOfSubfolders = removeGivenDirectoryFromList(listOfSubfolders, "forms");

            var childDirList = listOfSubfolders.Select(recursiveScanForForms);
            output.AddRange(childDirList.SelectMany(x => x));

            return output;
        }

        /// <summary>
        /// Matches names without regard to case and returns a new array; the input array is not
        /// changed.
        /// </summary>
        private static DirectoryInfo[] removeGivenDirectoryFromList(DirectoryInfo[] dirList, string dirToRemove)
        {
            var subfoldersWithoutDir = dirList.Where(item => {
                return !(item.Name.Equals(dirToRemove, StringComparison.InvariantCultureIgnoreCase));
            }).ToArray();

            return subfoldersWithoutDir;
        }

        /// <summary>
        /// True only when the combined path exists and contains at least one file or folder.
        /// </summary>
        private static bool ContainsFormsDir(string dirPath, string formSubdirectoryPath)
        {
            string checkPath = Path.Combine(dirPath, formSubdirectoryPath);
            return Directory.Exists(checkPath) && Directory.EnumerateFileSystemEntries(checkPath).Any();
        }

    }
}
