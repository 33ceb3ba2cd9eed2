// Stands in for the printer devices and the PDF driver: a print job is written as a text file to
// a local spool folder, and "save as PDF" asks for the file in a save window, shown through the
// program's dialog prompt, and writes there a one-page-per-form PDF of the field values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.Printer
{
    ///<summary>
    /// The print manager.
    ///</summary>
    public class PrintManager : IPrintManager
    {
        ///<summary>Gets or sets the spool folder print jobs are written to.</summary>
        public static string SpoolFolder { get; set; } = Path.Combine(Path.GetTempPath(), "Quaroria", "spool");

        ///<summary>Registers a print manager when none is registered.</summary>
        public static void RegisterInstance()
        {
            if (Ioc.TryResolve<IPrintManager>() == null)
            {
                PrintManager manager = new PrintManager();
                manager.Initialize();
                Ioc.Register<IPrintManager>(manager);
            }
        }

        public void Initialize()
        {
        }

        public void ShowPrintWindow(PrintSelections selection, bool selectedOnly)
        {
            Directory.CreateDirectory(SpoolFolder);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, List<string>> form in Forms())
            {
                sb.AppendLine("== " + form.Key).AppendLine(string.Join(Environment.NewLine, form.Value));
            }

            File.WriteAllText(Path.Combine(SpoolFolder, "job" + DateTime.Now.Ticks + ".txt"), sb.ToString());
        }

        ///<summary>Asks for the file, offering the return's name with .pdf, and writes the PDF there; Cancel writes nothing.</summary>
        public void ShowSaveWindow(PrintSelections selection, bool selectedOnly)
        {
            TaxReturnProject active = TaxDataModelService.Instance.ActiveTaxReturnProject;
            using (SaveFileDialog dialog = new SaveFileDialog { Title = "Save as PDF", Filter = "PDF files (*.pdf)|*.pdf", DefaultExt = "pdf" })
            {
                if (active != null && !string.IsNullOrEmpty(active.PersistenceName))
                {
                    dialog.FileName = Path.ChangeExtension(active.PersistenceName, ".pdf");
                }

                object answer = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.DialogPrompt", new CommonDialogPromptProxy(dialog), EventArgs.Empty);
                if (DialogResult.OK.Equals(answer))
                {
                    File.WriteAllBytes(dialog.FileName, SaveToPdfPrompt.MakePdf(Forms()));
                }
            }
        }

        private static IDictionary<string, List<string>> Forms()
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            SortedDictionary<string, List<string>> forms = new SortedDictionary<string, List<string>>();
            if (service.ActiveTaxReturnProject != null)
            {
                foreach (KeyValuePair<string, string> value in service.GetFieldValues(new TaxReturnProjectContext(service.ActiveTaxReturnProject)))
                {
                    string form = value.Key.Substring(0, value.Key.IndexOf(':'));
                    if (!forms.ContainsKey(form))
                    {
                        forms[form] = new List<string>();
                    }

                    forms[form].Add(value.Key.Substring(form.Length + 1) + " = " + value.Value);
                }
            }

            return forms;
        }
    }

    ///<summary>
    /// The PDF side of printing: the preview folder and the PDF writer.
    ///</summary>
    public static class SaveToPdfPrompt
    {
        ///<summary>Gets or sets the folder of preview files.</summary>
        public static string PreviewFolder { get; set; } = Path.Combine(Path.GetTempPath(), "Quaroria", "pdfpreview");

        ///<summary>Deletes the preview files.</summary>
        public static void CleanPreviewFiles()
        {
            if (Directory.Exists(PreviewFolder))
            {
                foreach (string file in Directory.GetFiles(PreviewFolder, "*.pdf"))
                {
                    File.Delete(file);
                }
            }
        }

        ///<summary>Writes a PDF with one page per form listing its values.</summary>
        internal static byte[] MakePdf(IDictionary<string, List<string>> forms)
        {
            List<string> objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            List<int> pages = new List<int>();
            foreach (KeyValuePair<string, List<string>> form in forms.Count > 0 ? forms : new Dictionary<string, List<string>> { { "Empty return", new List<string>() } })
            {
                StringBuilder text = new StringBuilder("BT /F1 10 Tf 50 750 Td 14 TL");
                foreach (string line in new[] { form.Key }.Concat(form.Value))
                {
                    text.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '");
                }

                text.Append(" ET");
                objects.Add("<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + objects.Count + " 0 R >>");
                pages.Add(objects.Count);
            }

            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select(p => p + " 0 R")) + "] /Count " + pages.Count + " >>";
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }

            int xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }

            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
