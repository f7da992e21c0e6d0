// Stand-in for the SpiceLogic HTML editor's font list: a ToolStripComboBox of FontComboBoxItem
// entries, filled with the installed fonts when AddSystemFonts is on and the list is empty.
using System.Drawing;
using System.Windows.Forms;

namespace SpiceLogic.HtmlEditorControl.FrameworkExtensions.Controls.SpiceFontCombo
{
    public class FontComboBoxItem
    {
        public FontComboBoxItem(Font font)
        {
            Font = font;
        }

        public Font Font { get; private set; }

        public override string ToString()
        {
            return Font.Name;
        }
    }

    public class ToolStripFontComboBox : ToolStripComboBox
    {
        public bool AddSystemFonts { get; set; }

        protected override void OnDropDown(System.EventArgs e)
        {
            if (AddSystemFonts && Items.Count == 0)
            {
                foreach (FontFamily family in FontFamily.Families)
                {
                    Items.Add(family.Name);
                }
            }
            base.OnDropDown(e);
        }
    }
}
