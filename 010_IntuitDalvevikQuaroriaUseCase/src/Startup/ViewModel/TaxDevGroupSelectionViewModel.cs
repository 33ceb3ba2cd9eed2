/*
 * Backs a formset selection screen. It scans a base directory for formsets, wraps each one as a
 * FormPathItem, and shows which formset path is currently saved in the product's INI file.
 * Launching with an item rechecks it on disk. A launchable item has its path written back to the
 * INI; an unlaunchable one triggers an alert through the mediator and returns false. The base
 * search path is a static field that every constructor overwrites, so all instances share it.
 * Initialize runs only after both the base path and the current path are set, because it reads
 * both.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using System.IO;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using System.Text.RegularExpressions;
using Intuit.Dalvevik.Map.Win32;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel
{
	using Intuit.Dalvevik.Quaroria.UseCase.Startup.Properties;

	public class TaxDevGroupSelectionViewModel : ViewModelBase
	{
		private List<FormPathItem> myFormPathItems;
        private FormPathItem myCurrentFormPathItem = null;
        private string myFormsetScanExplanation;
        private string myCurrentFormPath = string.Empty;
        private static string baseFormSearchPath = null;

        public TaxDevGroupSelectionViewModel()
        {
            // Uses the root of the drive holding the system folder, so a system folder on drive C
            // gives C:\ combined with the fixed folder name.
            baseFormSearchPath = Path.Combine(Path.GetPathRoot(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System)), "TY15");

            if (this.IsInDesignMode)
            {
                myFormPathItems = FormsetItemsDesignTimeData;
                myCurrentFormPath = currentFormPathDesignData;
            }
            else
            {
                // Outside the designer, the current path comes from the INI entry, so the formset
                // saved by an earlier launch is shown as current.
                this.myCurrentFormPath = this.PersistedFormPath;
            }

            Initialize();
        }

	    /// <summary>
	    /// Lets callers supply the search path and the current path directly, instead of using the
	    /// system drive and reading the INI file.
	    /// </summary>
	    internal TaxDevGroupSelectionViewModel(string formSearchPath, string currentFormPath)
        {
            baseFormSearchPath = formSearchPath;
            this.myCurrentFormPath = currentFormPath;
            Initialize();
        }

        private void Initialize()
        {
            myFormPathItems = FormPathItem.stringsToFormPathItems(TaxDevTools.findFormsetsInDir(baseFormSearchPath), baseFormSearchPath);

            if (string.IsNullOrEmpty(this.myCurrentFormPath))
            {
                // When no path is saved, a placeholder entry shows the resource message instead of
                // a path.
                myCurrentFormPathItem = new FormPathItem(noFormsetSelectedMessage);
            }
            else
            {
                // An empty base means the display name is the whole saved path, minus the trailing
                // forms folder suffix and outer backslashes.
                myCurrentFormPathItem = new FormPathItem(this.myCurrentFormPath, string.Empty);
            }
            // Puts the base path in place of the $DIR marker in the resource text.
            myFormsetScanExplanation = Regex.Replace(Resources.TaxDevFormsetScanLocation, Regex.Escape("$DIR"), baseFormSearchPath);
        }

        public string EngineCompatibilityString
        {
            get
            {
	            return IsInDesignMode ? engineCompatibilityNumberDesignData : TaxDevTools.GetEngineCompatibilityString();
            }
        }

        public bool IsOnlyOneFormPathItem()
        {
            return FormPathItems.Count == 1;
        }

		public FormPathItem CurrentFormPathItem
		{
			get { return myCurrentFormPathItem; }
		}

		public List<FormPathItem> FormPathItems
		{
			get { return myFormPathItems; }
		}

		public string FormsetScanExplanation
		{
			get { return IsInDesignMode ? Resources.TaxDevFormsetScanLocation : myFormsetScanExplanation; }
		}

		public bool LaunchWithOnlyFormPathItem()
		{
			// When the scan found nothing, indexing [0] throws ArgumentOutOfRangeException. When
			// there are several items, this simply takes the first.
			return LaunchWithFormPathItem(FormPathItems[0]);
		}

		public bool LaunchWithFormPathItem(FormPathItem formPathItem)
		{
		    bool returnValue = true;
			// A null item returns true without saving anything.
			if ( formPathItem != null )
			{
				// CanLaunchEngine checks the disk again here, so an item whose formset subfolders
				// vanished or emptied since the scan is refused.
				if ( formPathItem.CanLaunchEngine )
				{
					PersistedFormPath = formPathItem.FormPath;
				}
				else
				{
					UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, new AlertEventArgs(
						"This form path no longer exists on your computer. Please select another.",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error));
					// Raises a change notification for the list so a bound view refreshes it; the
					// list itself is not rescanned.
					OnPropertyChanged("FormPathItems");
                    returnValue = false;
				}
			}
            return returnValue;
		}

		public string ProductDescription
		{
			get {
                // Falls back to the default title when the configuration has no title attribute,
                // then appends the screen suffix.
                return ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.ProductResources", ProductTitleXPath, defaultDialogTitle) + " - Formset Selection";
			}
		}

		protected string PersistedFormPath
		{
			get
			{
				// The native call fills this 1024-character buffer.
				var sb = new System.Text.StringBuilder(1024);
				NativeMethods.GetPrivateProfileString(engineOptionsSection, formPathKey, string.Empty, sb, sb.Capacity, ConfigFilePath);
				// The value is trimmed on read, while the setter writes it unchanged.
				return sb.ToString().Trim();
			}
			set {
				NativeMethods.WritePrivateProfileString(engineOptionsSection, formPathKey, value, ConfigFilePath);
			}
		}

	    protected string ConfigFilePath
	    {
            get
            {
                // The INI file name comes from the ININame attribute of the ProductSpecification
                // item. It is resolved against the calling assembly's directory on every access.
                var fileName = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, ConfigManager.ConfigSettingsKey,  "//Item[@Section='ProductSpecification']/@ININame", "");
                return PathFinder.CombineWithAbsolutePathOfCallingAssembly(fileName);
            }
	    }

		internal List<FormPathItem> FormsetItemsDesignTimeData
		{
			get
			{
				var myList = new List<FormPathItem>();
				var f0 = new FormPathItem() { DisplayName = "Program Files (x86)\\TurboTax\\Basic 2011", FormPath = "C:\\Program Files (x86)\\TurboTax\\Basic 2011\\Forms" };
				var f1 = new FormPathItem() { DisplayName = "Program Files (x86)\\TurboTax\\Basic 2011\\Forms1", FormPath = "C:\\Program Files (x86)\\TurboTax\\Basic 2011\\Forms1\\Forms" };
				var f2 = new FormPathItem() { DisplayName = "Program Files (x86)\\TurboTax\\Basic 2011\\nyi_2011", FormPath = "C:\\Program Files (x86)\\TurboTax\\Basic 2011\\nyi_2011\\Forms" };
				myList.Add(f0);
				myList.Add(f1);
				myList.Add(f2);
				return myList;
			}
		}

		private static string currentFormPathDesignData = @"C:\ty12\Release";
		private static string engineCompatibilityNumberDesignData = "15";
		private static string noFormsetSelectedMessage = Resources.TaxDevNoFormsetSelectedMessage;
	    private static string defaultDialogTitle = "TurboTax";

        private static string ProductTitleXPath = "//@title";
        private static string engineOptionsSection = "EngineOptions";
        private static string formPathKey = "FormPath1";
	}

}
