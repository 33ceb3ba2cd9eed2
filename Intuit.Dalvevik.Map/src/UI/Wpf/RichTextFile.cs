/*
 * Shows an RTF file in a RichTextBox and prints it. Setting FilePath runs Load through the
 * property's change callback. Print saves the shown document as RTF to memory and loads that into
 * a fresh FlowDocument, so the shown one keeps its layout. The copy is sized to the printer's page
 * and sent as XPS to the queue.
 */
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// A RichTextBox that shows the RTF file its FilePath names, and prints it.
    /// </summary>
    public class RichTextFile : RichTextBox
    {
        /// <summary>
        /// The callback runs only when the value changes, so setting the same path again does not
        /// reload the file.
        /// </summary>
        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register(
            "FilePath", typeof(string), typeof(RichTextFile), new PropertyMetadata(null, (d, e) => ((RichTextFile)d).Load((string)e.NewValue)));

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        /// <summary>
        /// Prints a copy of the document (so the one shown keeps its layout) on the queue.
        /// </summary>
        public void Print(PrintQueue printQueue)
        {
            FlowDocument copy = new FlowDocument();
            using (MemoryStream rtf = new MemoryStream())
            {
                new TextRange(Document.ContentStart, Document.ContentEnd).Save(rtf, DataFormats.Rtf);
                // Rewinds the stream so Load reads the RTF just written rather than nothing.
                rtf.Position = 0;
                new TextRange(copy.ContentStart, copy.ContentEnd).Load(rtf, DataFormats.Rtf);
            }
            PrintCapabilities capabilities = printQueue.GetPrintCapabilities();
            if (capabilities.PageImageableArea != null)
            {
                copy.PageWidth = capabilities.PageImageableArea.ExtentWidth;
                copy.PageHeight = capabilities.PageImageableArea.ExtentHeight;
                // One column as wide as the page, so the text is not split into several columns.
                copy.ColumnWidth = copy.PageWidth;
            }
            XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(printQueue);
            writer.Write(((IDocumentPaginatorSource)copy).DocumentPaginator);
        }

        private void Load(string path)
        {
            // Cleared before the check, so a null, empty or missing path leaves an empty document.
            Document.Blocks.Clear();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            using (FileStream rtf = File.OpenRead(path))
            {
                new TextRange(Document.ContentStart, Document.ContentEnd).Load(rtf, DataFormats.Rtf);
            }
        }
    }
}
