using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Fonts of the screens, made once per family, size and style.
    /// </summary>
    public class FontManager
    {
        /// <summary>
        /// One shared instance, so every screen reuses the same Font objects.
        /// </summary>
        private static readonly FontManager s_instance = new FontManager();
        private Dictionary<string, Font> m_fonts = new Dictionary<string, Font>();

        public static FontManager Instance
        {
            get { return s_instance; }
        }

        public Font GetUIFont(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet)
        {
            // The key holds all five arguments; fonts differing in any of them are cached
            // separately.
            string key = string.Format("{0}|{1}|{2}|{3}|{4}", familyName, emSize, style, unit, gdiCharSet);
            // The lock keeps concurrent callers from corrupting the dictionary or creating the
            // same font twice.
            lock (m_fonts)
            {
                Font font;
                if (!m_fonts.TryGetValue(key, out font))
                {
                    font = new Font(familyName, emSize, style, unit, gdiCharSet);
                    // Cached fonts are shared and never disposed here. A caller that disposes one
                    // breaks every other user of it.
                    m_fonts[key] = font;
                }
                return font;
            }
        }
    }

    /// <summary>
    /// A label painted over its parent's background.
    /// </summary>
    public class TransparentLabel : Label
    {
        /// <summary>
        /// Only another name for BackColor; there is no separate colour behind it.
        /// </summary>
        public Color TransparentBackColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }
    }

    /// <summary>
    /// A flat button showing its image, or its special symbol when it has none.
    /// </summary>
    public class GlassButton : Button
    {
        public enum SpecialSymbols
        {
            None,
            ArrowDown,
            ArrowUp
        }

        public GlassButton()
        {
            // Flat with no border, so only the fill shows; the mouse-over colour set through
            // GlowColor applies only in flat style.
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        public Color AlternativeFocusBorderColor { get; set; }

        public int CornerRadius { get; set; }

        public Color GlowColor
        {
            get { return FlatAppearance.MouseOverBackColor; }
            set { FlatAppearance.MouseOverBackColor = value; }
        }

        public Color InnerBorderColor { get; set; }

        public bool isRoundedButton { get; set; }

        public bool ShowFocusBorder { get; set; }

        public bool ShowSpecialSymbol { get; set; }

        public SpecialSymbols SpecialSymbol { get; set; }

        public Color SpecialSymbolColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // An image always wins; the symbol is drawn only without one.
            if (Image == null && ShowSpecialSymbol && SpecialSymbol != SpecialSymbols.None)
            {
                // The arrow's half-width is a quarter of the smaller side, at least 3 px. For
                // 40x24: cx 20, cy 12, d 6, so the down arrow is (14,9), (26,9), (20,15).
                int cx = Width / 2, cy = Height / 2, d = Math.Max(3, Math.Min(Width, Height) / 4);
                // Any symbol other than ArrowDown is drawn pointing up.
                Point[] arrow = SpecialSymbol == SpecialSymbols.ArrowDown
                    ? new[] { new Point(cx - d, cy - d / 2), new Point(cx + d, cy - d / 2), new Point(cx, cy + d / 2) }
                    : new[] { new Point(cx - d, cy + d / 2), new Point(cx + d, cy + d / 2), new Point(cx, cy - d / 2) };
                using (Brush brush = new SolidBrush(SpecialSymbolColor))
                {
                    e.Graphics.FillPolygon(brush, arrow);
                }
            }
        }
    }

    public enum BtnState
    {
        Inactive,
        Normal,
        MouseOver,
        Pushed
    }

    /// <summary>
    /// A button that shows the image of its state (normal, focused, mouse over, pressed, inactive) when it has one.
    /// </summary>
    public class BitmapButton : Button
    {
        private BtnState m_state = BtnState.Normal;

        /// <summary>
        /// Maps onto FlatAppearance, which shows only while FlatStyle is Flat.
        /// </summary>
        public Color BorderColor
        {
            get { return FlatAppearance.BorderColor; }
            set { FlatAppearance.BorderColor = value; }
        }

        public BtnState BtnState
        {
            get { return m_state; }
            set
            {
                m_state = value;
                // Precedence runs pressed, mouse over, inactive, then normal. Normal uses
                // ImageFocused only while focused and set.
                Image image = value == BtnState.Pushed ? ImagePressed : value == BtnState.MouseOver ? ImageMouseOver
                    : value == BtnState.Inactive ? ImageInactive : Focused && ImageFocused != null ? ImageFocused : ImageNormal;
                // A state without an image keeps the current image: with no ImagePressed, a press
                // shows whatever was shown before.
                if (image != null)
                {
                    Image = image;
                }
            }
        }

        public uint ButtonValue { get; set; }

        public bool DrawTextTitle { get; set; }

        public bool FocusRectangleEnabled { get; set; }

        public Color ImageBorderColor { get; set; }

        public bool ImageBorderEnabled { get; set; }

        public bool ImageDropShadow { get; set; }

        public Image ImageFocused { get; set; }

        public Image ImageInactive { get; set; }

        public Image ImageMouseOver { get; set; }

        public Image ImageNormal { get; set; }

        public Image ImagePressed { get; set; }

        public Color InnerBorderColor { get; set; }

        public Color InnerBorderColor_Focus { get; set; }

        public Color InnerBorderColor_MouseOver { get; set; }

        public bool OffsetPressedContent { get; set; }

        public bool StretchImage { get; set; }

        public bool TextDropShadow { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The state is set before the base handler, so handlers already see the new image.
            BtnState = BtnState.MouseOver;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving a disabled button shows the inactive image instead of the normal one.
            BtnState = Enabled ? BtnState.Normal : BtnState.Inactive;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            BtnState = BtnState.Pushed;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Release returns to Normal even while the pointer is still over the button.
            BtnState = BtnState.Normal;
            base.OnMouseUp(e);
        }
    }

    /// <summary>
    /// Asks for the name of a new folder under a parent folder.
    /// </summary>
    public class CustomInputTextDialog : Form
    {
        private TextBox m_nameBox;
        private Label m_parentLabel;

        public CustomInputTextDialog(Form owner)
        {
            // With Owner set, CenterParent centres the dialog over the owner.
            Owner = owner;
            Text = "New Folder";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 130);

            m_parentLabel = new Label { Location = new Point(12, 12), Size = new Size(396, 36) };
            m_nameBox = new TextBox { Location = new Point(12, 52), Size = new Size(396, 24), Text = "New Folder" };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(236, 90), Size = new Size(80, 28) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(326, 90), Size = new Size(80, 28) };
            Controls.AddRange(new Control[] { m_parentLabel, m_nameBox, ok, cancel });
            // Enter picks OK and Esc picks Cancel; their DialogResult closes a modal dialog.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void setParentDirectory(string parent)
        {
            m_parentLabel.Text = "Name of the new folder in " + parent + ":";
        }

        public string newFolderName()
        {
            // Trimmed, so a name of only spaces comes back empty; callers must check for that.
            return m_nameBox.Text.Trim();
        }
    }

    /// <summary>
    /// Offers to look up a solution for an error online: OK to look, Cancel not to.
    /// </summary>
    public class ClickForSolutionErrorMessageBox : Form
    {
        public ClickForSolutionErrorMessageBox()
        {
            Text = "Setup Error";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 120);
            Label text = new Label { Location = new Point(12, 12), Size = new Size(396, 56), Text = "Setup ran into an error. Click for Solution to look for a solution online." };
            Button ok = new Button { Text = "Click for Solution", DialogResult = DialogResult.OK, Location = new Point(176, 80), Size = new Size(140, 28) };
            Button cancel = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(326, 80), Size = new Size(80, 28) };
            Controls.AddRange(new Control[] { text, ok, cancel });
            // OK means look for a solution, Cancel means close without looking.
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
