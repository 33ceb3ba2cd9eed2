/*
 * Holds the user-facing English texts of the tax return use cases as constants grouped by task, so
 * a caller picks a message by the situation it meets. Texts with {0} must go through string.Format
 * with the argument named in their comment; the rest are shown as they are. A literal brace added
 * to any text would break string.Format and must be doubled. The settable Culture property does
 * not change any of the constants.
 */
using System.Globalization;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn
{
    /// <summary>
    /// The texts the tax return use cases show the user: progress notices, dialog titles and the
    /// alerts of new, open, save, transfer and e-file. Texts with {0} are format strings.
    /// </summary>
    internal static class UserPrompts
    {
        /// <summary>
        /// The culture the texts are meant for; the texts are English only.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        #region Progress

        /// <summary>
        /// Each progress text ends with "..."; keep that form when adding one.
        /// </summary>
        public const string ProgressNewTaxReturn = "Starting a new tax return...";
        public const string ProgressOpenTaxReturn = "Opening your tax return...";
        public const string ProgressSavingReturn = "Saving your tax return...";
        public const string ProgressAccessHelpFormScan = "Loading the tax forms for help...";
        public const string ProgressAboutTurboTaxFormScan = "Loading the tax forms...";

        #endregion

        #region Files and dialogs

        /// <summary>
        /// The %Personal% token is part of the string; nothing here expands it.
        /// </summary>
        public const string DefaultDirectory = @"%Personal%\Tax Returns";
        /// <summary>
        /// Serves as both the default extension and the filter of the prior-year open dialog.
        /// </summary>
        public const string DefaultTransferExtension = "Prior-year tax files (*.tax2014)|*.tax2014";
        /// <summary>
        /// {0}: the return's file name without extension.
        /// </summary>
        public const string DefaultSanitizedFileName = "{0} (sanitized)";
        public const string OpenDialogTitle = "Open Tax Return";
        public const string SaveDialogTitle = "Save Tax Return As";
        /// <summary>
        /// Worded as the placeholder entry of an empty recent-files list, set in parentheses,
        /// unlike a file name.
        /// </summary>
        public const string RecentFileMenuText = "(No recent tax returns)";

        #endregion

        #region New and open

        /// <summary>
        /// {0}: the group template that was not found.
        /// </summary>
        public const string InvalidGroupTemplate = "The tax return could not be started because its form set '{0}' was not found.";
        /// <summary>
        /// The fallback when no more specific start or open failure text fits; the matching save
        /// fallback is FailSaveReturnUnkownReason.
        /// </summary>
        public const string FailCreateReturnUnknownReason = "The tax return could not be started or opened. Please try again.";
        public const string OpenUnknownTemplate = "This tax return was made with forms this program does not have, so it cannot be opened.";
        public const string OpenReadOnly = "The tax return could not be opened because you do not have permission to read this file or its folder.";
        /// <summary>
        /// {0}: the names of the states whose forms are missing, joined with ", ".
        /// </summary>
        public const string FormsetCouldNotBeLoaded = "The forms for {0} could not be loaded. The tax return opens without them.";
        /// <summary>
        /// This and the next two texts each name one open failure: a damaged file, a missing file
        /// or folder, and a Mac resource file picked instead of the return.
        /// </summary>
        public const string CorruptTaxContainerOpenBackupFile = "The tax return file is damaged and could not be opened. If you have a backup copy of this file, open the backup instead.";
        public const string TaxContainerOpenDirectoryNotFoundMessage = "The tax return could not be opened because the file or its folder was not found.";
        public const string TaxContainerOpenInvalidMACResourceFile = "This file is a Mac resource file, not a tax return. Open the tax return file itself.";

        #endregion

        #region Save

        /// <summary>
        /// A yes/no question, unlike the save failure texts after it, which state a problem and
        /// what to try.
        /// </summary>
        public const string SaveFile = "Do you want to save the changes to your tax return?";
        public const string SaveFailed = "Your tax return could not be saved.";
        /// <summary>
        /// Each of these save texts names one cause (read-only or no permission, full disk, missing
        /// folder, file in use, disk error) and what to do about it; give a new cause the same
        /// form.
        /// </summary>
        public const string SaveReadOnlyFile = "The file is read-only, or you do not have permission to write to its folder. Save the return under another name or in another folder.";
        public const string SaveDiskFull = "The disk is full. Free some space or save the return on another disk.";
        public const string NullFileWhileSave = "The file could not be written. Please save again.";
        public const string FailSaveReturnUnkownReason = "Your tax return could not be saved. Please try again.";
        /// <summary>
        /// Like FailSaveReturnUnkownReason, this names no cause and only asks to retry.
        /// </summary>
        public const string TaxContainerSaveErrorTryAgain = "An error occurred while saving your tax return. Please try again.";
        public const string TaxContainerSaveDirectoryNotFoundMessage = "Your tax return could not be saved because the folder was not found. Save the return in another folder.";
        public const string TaxContainerSaveFileLockMessage = "Your tax return could not be saved because the file is in use by another program. Close that program and save again.";
        public const string TaxContainerSaveFileDiskCorruptMessage = "Your tax return could not be saved because of a disk error. Save the return on another disk.";

        #endregion

        #region Transfer

        /// <summary>
        /// The general transfer failure has no placeholder; the bad-characters text below needs the
        /// file path as {0}.
        /// </summary>
        public const string TransferFailed = "The prior-year tax return could not be transferred.";
        /// <summary>
        /// {0}: the path of the file.
        /// </summary>
        public const string TransferFailedPathContainsBadCharacters = "The file {0} could not be transferred because its name or folder contains characters that are not supported. Rename or move the file and try again.";

        #endregion

        #region E-file and states

        /// <summary>
        /// These three differ by what is unfinished: federal and state, one state, or several
        /// states.
        /// </summary>
        public const string EFIncompleteFedandState = "You have not finished e-filing your federal and state returns. Do you want to continue?";
        public const string EFIncompleteState = "You have not finished e-filing your state return. Do you want to continue?";
        public const string EFIncompleteStates = "You have not finished e-filing your state returns. Do you want to continue?";
        /// <summary>
        /// The variant below asks about removing a state return together with its city return.
        /// </summary>
        public const string RemoveState = "Do you want to remove this state return?";
        public const string RemoveStateCity = "Do you want to remove this state and city return?";

        #endregion
    }
}
