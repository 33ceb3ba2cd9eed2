/*
 * Draws label text that holds exactly one '|' as two runs on one line: the part before the pipe in
 * a bold copy of the label's font, and the part after it in the normal font, starting where the
 * bold run's measured width ends.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Intuit.Tax.Installers.Setup.Controllers
{
    class LabelBold : Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            Point location = new Point(0, 0);

            string[] strArray = Text.Split(new char[] { '|' });
            // Exactly two parts are needed, so "Total:|42" draws "Total:" in bold and then "42".
            // Text with no pipe or with several pipes is drawn whole from the top-left corner,
            // pipes included.
            if (strArray.Length == 2)
            {
                Font originalFont = Font;
                Font boldFont = new Font(originalFont, FontStyle.Bold);

                Size boldSize = TextRenderer.MeasureText(strArray[0], boldFont);
                Size normalSize = TextRenderer.MeasureText(strArray[1], originalFont);

                Rectangle r = new Rectangle(location, boldSize);
                Rectangle r2 = new Rectangle(r.Right, r.Top, normalSize.Width, normalSize.Height);

                TextRenderer.DrawText(e.Graphics, strArray[0], boldFont, r, ForeColor);
                TextRenderer.DrawText(e.Graphics, strArray[1], originalFont, r2, ForeColor);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, location, ForeColor);
            }
        }
    }


}
