/*
 * Shows an open-file dialog for picking a QB company file (.qbw or .qba, with an all-files choice)
 * and returns the chosen path, or an empty string when the user cancels. The dialog is not shown
 * directly: it is wrapped in a CommonDialogPromptProxy and published as the dialog-prompt command,
 * and the returned object is read as a DialogResult.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System;
    using System.Windows.Forms;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.UI.WinForm;
    using UseCase.Commands;
    public class BrowseAndSelectQBFile : BrowseAndSelectFile
    {
        #region Get User Selected File
        
        /// <summary>
        /// Gets the user selected file
        /// </summary>
        /// <param name="startWith">The start with.</param>
        /// <returns></returns>
        public string GetUserSelectedFile(string startWith)
        {
            string userSelectedFile = string.Empty;

             const string cFileFilter = "QuickBooks Files (*.qbw; *.qba)|*.qbw; *.qba|All Files (*.*)|*.*";
             OpenFileDialog openFileDlg = new OpenFileDialog();
             openFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
             openFileDlg.DefaultExt = cFileFilter;
             openFileDlg.Filter = cFileFilter;
             openFileDlg.Title = "Select your QuickBooks File";
             openFileDlg.SupportMultiDottedExtensions = true;
             openFileDlg.ValidateNames = true;

             CommonDialogPromptProxy proxy = new CommonDialogPromptProxy(openFileDlg);
             object dialogResult = UseCaseMeditor.CommandMediator.Publish(CommandConstants.CommandDialogPrompt, proxy, new EventArgs());
             // A null result means no handler answered the command, and it is checked before the
             // cast because unboxing null to DialogResult would throw.
             if (dialogResult != null && DialogResult.OK == (DialogResult)dialogResult)
             {
                 userSelectedFile = openFileDlg.FileName;
             }

            return userSelectedFile;
        }

        #endregion
    }
}
