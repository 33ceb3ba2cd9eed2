using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn;

namespace Intuit.Dalvevik.Quaroria.App
{
    /// <summary>
    /// What the main window's File menu publishes, and its recent files. The tax-return
    /// controller puts the recent files after an anchor item of a WinForms menu, because its
    /// OpenRecentFile reads the path from the clicked ToolStripItem; the window shows an item per
    /// entry and clicks the entry. Holds no WPF type, so it runs under Mono.
    /// </summary>
    public class FileMenu
    {
        private const string CloseCurrentTaxReturnCommand = "Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.CloseCurrentTaxReturn";
        private const string Commands = "Intuit.Dalvevik.Quaroria.UseCase.Commands.";

        private readonly TaxReturnUseCaseController myTaxReturn;
        private readonly ToolStripMenuItem myRecentFiles = new ToolStripMenuItem { MergeIndex = 0 };

        /// <summary>
        /// Fills the recent files, and fills them again whenever a return is saved, created or
        /// opened, closed or deleted.
        /// </summary>
        public FileMenu(TaxReturnUseCaseController taxReturn)
        {
            myTaxReturn = taxReturn;
            new ContextMenuStrip().Items.Add(myRecentFiles);
            taxReturn.TaxReturnSaved += UpdateRecentFiles;
            taxReturn.TaxReturnCreated += UpdateRecentFiles;
            taxReturn.TaxReturnClosed += UpdateRecentFiles;
            taxReturn.TaxReturnDeleted += UpdateRecentFiles;
            UpdateRecentFiles(this, EventArgs.Empty);
        }

        /// <summary>
        /// The recent files, at most four (or one disabled entry saying there are none); clicking
        /// one opens its return.
        /// </summary>
        public IEnumerable<ToolStripItem> RecentFiles
        {
            get { return myRecentFiles.Owner.Items.Cast<ToolStripItem>().Where(item => item != myRecentFiles); }
        }

        /// <summary>
        /// Whether a return is open: Save, Save As, Close, Print and Save as PDF need one.
        /// </summary>
        public bool ReturnOpen
        {
            get { return myTaxReturn.ActiveTaxReturn != null; }
        }

        /// <summary>
        /// Opens a return the user picks in the open dialog.
        /// </summary>
        public object Open()
        {
            return UseCaseMeditor.CommandMediator.Publish(Commands + "OpenTaxReturn", this, new OpenTaxReturnEventArgs());
        }

        /// <summary>
        /// Saves the open return to its file; a new one, or with saveAs, under a name the user
        /// picks.
        /// </summary>
        public object Save(bool saveAs)
        {
            return UseCaseMeditor.CommandMediator.Publish(Commands + "SaveTaxReturn", this, new SaveTaxReturnEventArgs { SaveAs = saveAs });
        }

        /// <summary>
        /// Closes the open return after asking to save a changed one; true when it was closed.
        /// </summary>
        public object Close()
        {
            return ServiceMediator.CommandMediator.Publish(CloseCurrentTaxReturnCommand, this, new CloseTaxReturnDocumentEventArgs());
        }

        public object SavePdf()
        {
            return UseCaseMeditor.CommandMediator.Publish(Commands + "SaveTaxReturnPDF", this, EventArgs.Empty);
        }

        /// <summary>
        /// Saves a sanitized copy of the open return or, with none open, of a saved one the user
        /// picks.
        /// </summary>
        public object SaveSanitized()
        {
            return UseCaseMeditor.CommandMediator.Publish(Commands + "SaveSanitizedTaxReturn", this, new SaveTaxReturnEventArgs { TaxReturn = myTaxReturn.ActiveTaxReturn });
        }

        private void UpdateRecentFiles(object sender, EventArgs e)
        {
            myTaxReturn.UpdateRecentFilesMenuItem(new ToolStripMenuItemProxy(myRecentFiles), false);
        }
    }
}
