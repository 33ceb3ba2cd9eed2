/*
 * Lets the user pick a transfer file through an open-file dialog and returns its path, or an empty
 * string on cancel. Unlike the QB picker, the extension and filter come from a configuration entry
 * read on every call, falling back to UserPrompts.DefaultTransferExtension, and the dialog starts
 * in TaxReturnUseCaseController.DefaultDirectory. As with the QB picker, the dialog is shown by
 * publishing it as the dialog-prompt command.
 */
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn;
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System;
    using System.Windows.Forms;

    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.UI.WinForm;
    using Kernel.Config;

    using Commands;

    using Intuit.Dalvevik.Map.Base.Config;
    
    public class BrowseAndSelectTransferFile : BrowseAndSelectFile
    {
        #region Get User Selected File
        
        /// <summary>
        /// Gets the user selected file to transfer.
        /// </summary>
        /// <param name="startWith">The start with.</param>
        /// <returns></returns>
        public string GetUserSelectedFile(string startWith)
        {
            string userSelectedFile = string.Empty;

            var cfgMgr = Intuit.Dalvevik.Map.ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            var cDefaultExt = cfgMgr.GetString(
                "Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.DefaultTransferExtension",
                UserPrompts.DefaultTransferExtension);
            // The same configured string serves as both DefaultExt and Filter, and
            // OpenFileDialog.Filter throws if the string is not in description|pattern form, so
            // any configured value must follow that form.
            var cFileFilter = cDefaultExt;
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.InitialDirectory = TaxReturnUseCaseController.DefaultDirectory;
            openFileDlg.DefaultExt = cDefaultExt;
            openFileDlg.Filter = cFileFilter;
            openFileDlg.Title = UserPrompts.OpenDialogTitle;
            openFileDlg.SupportMultiDottedExtensions = true;
            openFileDlg.ValidateNames = true;

            CommonDialogPromptProxy proxy = new CommonDialogPromptProxy(openFileDlg);
            object dialogResult = UseCaseMeditor.CommandMediator.Publish(CommandConstants.CommandDialogPrompt, proxy, new EventArgs());
            if (dialogResult != null && DialogResult.OK == (DialogResult)dialogResult)
            {
                userSelectedFile = openFileDlg.FileName;
            }

            return userSelectedFile;
        }

        #endregion
    }
}
