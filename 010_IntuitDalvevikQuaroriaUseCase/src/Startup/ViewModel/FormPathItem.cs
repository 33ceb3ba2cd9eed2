/*
 * Wraps one candidate formset directory as a list entry. It holds the full path, a shorter display
 * name and a tooltip that depends on whether the directory looks launchable. The display name is
 * made by stripping the search base and a trailing forms folder suffix. Launchability is checked
 * against the disk each time CanLaunchEngine is read, by looking for a non-empty subfolder with
 * one of a fixed set of names. Equality and hashing both use FormPath and DisplayName, so two
 * entries for the same path built with different bases are not equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel
{
	using Intuit.Dalvevik.Quaroria.UseCase.Startup.Properties;

	public class FormPathItem
	{

		public FormPathItem(string formPath, string basePath)
		{
			FormPath = formPath;
			DisplayName = getDisplayName(formPath, basePath);
			if ( CanLaunchEngine )
			{
				LaunchToolTip = formPath;
			}
			else
			{
				// The tooltip is set only here, so it records launchability at construction time
				// and does not follow later changes on disk.
				LaunchToolTip = Resources.TaxDevFormsetCannotLaunchTooltip + formPath;
			}
		}

		public FormPathItem()
		{ }

		/// <summary>
		/// Builds an entry that only carries text and has an empty FormPath, as used for a "nothing
		/// selected" line.
		/// </summary>
		public FormPathItem(string displayName)
		{
			FormPath = String.Empty;
			DisplayName = displayName;
			LaunchToolTip = displayName;
		}

		public string FormPath { get; internal set; }
		public string DisplayName { get; internal set; }
		public string LaunchToolTip { get; internal set; }

		public bool CanLaunchEngine
		{
			get
			{
				return containsFederalFormset();
			}
		}

		public override bool Equals(object obj)
		{
			if ( obj == null )
			{
				return false;
			}
			var otherItem = obj as FormPathItem;
			if ( otherItem == null )
			{
				return false;
			}
			return String.Equals(FormPath, otherItem.FormPath) && String.Equals(DisplayName, otherItem.DisplayName);
		}

		public override int GetHashCode()
		{
			int hash = 17;
			hash = hash*23 + (FormPath??String.Empty).GetHashCode();
			hash = hash*23 + (DisplayName??String.Empty).GetHashCode();
			return hash;
		}

		private string getDisplayName(string formPath, string basePath)
		{
            // Example: formPath C:\base\fed\forms\win\per\ttx with basePath C:\base first loses
            // the leading C:\base, then the trailing forms\win\per\ttx, leaving \fed\, which the
            // Trim turns into fed. The prefix match is case-sensitive, and an empty basePath
            // removes nothing.
            var returnValue = Regex.Replace(formPath, @"^" + Regex.Escape(basePath), string.Empty);
		    returnValue = Regex.Replace(returnValue, Regex.Escape(@"forms\win\per\ttx") + "$", string.Empty);
            returnValue = Regex.Replace(returnValue, Regex.Escape(@"forms\win\per\bpm") + "$", string.Empty);
		    returnValue = returnValue.Trim('\\');
            return returnValue;
        }

		private bool containsFederalFormset()
		{
		    return containsFormset("fdi") ||
                   containsFormset("ptp") ||
                   containsFormset("cpc") ||
                   containsFormset("cps") ||
                   containsFormset("fif") ||
                   containsFormset("fdw");
		}

		private bool containsFormset(string formsetName)
		{
			try
			{
				string pathToCheck = Path.Combine(FormPath, formsetName);
				// A folder that exists but is empty does not count, and any exception from
				// building or enumerating the path yields false instead of propagating.
				return Directory.Exists(pathToCheck) && Directory.EnumerateFileSystemEntries(pathToCheck).Any();
			}
			catch
			{
				return false;
			}
		}

		public static List<FormPathItem> stringsToFormPathItems(List<string> resultList, string basePath)
		{
			return resultList.Select(str => new FormPathItem(str, basePath)).ToList();
		}
	}
}
