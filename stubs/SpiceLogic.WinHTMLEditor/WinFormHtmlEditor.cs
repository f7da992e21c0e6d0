// Stand-in for the SpiceLogic WinForms HTML editor: the HTML source is edited in a plain text box
// (a browser control is not dependable under Mono). DocumentHtml is the whole document and
// BodyHtml the inside of its body, so an e-mail body set through either reads back unchanged.
// The formatting buttons wrap the selected text in the matching HTML tags; Undo and Redo use the
// text box's one-step undo; commands it has no counterpart for show disabled.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SpiceLogic.HtmlEditorControl.Domain.BOs.UserOptions;
using SpiceLogic.HtmlEditorControl.FrameworkExtensions.Controls.SpiceFontCombo;

namespace SpiceLogic.WinHTMLEditor.WinForm
{
    public class WinFormHtmlEditor : UserControl
    {
        private static readonly Regex BodyElement = new Regex(@"<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly TextBox editor = new TextBox();
        private string documentHead;
        private string documentTail = "</body></html>";

        public WinFormHtmlEditor()
        {
            editor.Multiline = true;
            editor.AcceptsReturn = true;
            editor.AcceptsTab = true;
            editor.ScrollBars = ScrollBars.Both;
            editor.Dock = DockStyle.Fill;
            editor.Font = new Font(FontFamily.GenericMonospace, 9f);
            Controls.Add(editor);

            Toolbar1 = new ToolStrip { Dock = DockStyle.Top };
            Toolbar2 = new ToolStrip { Dock = DockStyle.Top };
            ToolbarFooter = new ToolStrip { Dock = DockStyle.Bottom };
            Controls.Add(Toolbar2);
            Controls.Add(Toolbar1);
            Controls.Add(ToolbarFooter);

            // Clears only the text box. A head and a tail taken from DocumentHtml stay, so
            // DocumentHtml afterwards still wraps the now empty body in them.
            BtnNew = Button("New", () => editor.Clear());
            BtnOpen = Button("Open", null);
            BtnSave = Button("Save", null);
            BtnCut = Button("Cut", () => editor.Cut());
            BtnCopy = Button("Copy", () => editor.Copy());
            BtnPaste = Button("Paste", () => editor.Paste());
            // Does the same as Paste: the clipboard text goes in unchanged, with none of the Word
            // markup clean-up the editor's command of that name performs.
            BtnPasteFromMSWord = Button("Paste From Word", () => editor.Paste());
            BtnBold = Wrap("Bold", "<b>", "</b>");
            BtnItalic = Wrap("Italic", "<i>", "</i>");
            BtnUnderline = Wrap("Underline", "<u>", "</u>");
            BtnStrikeThrough = Wrap("Strike Through", "<s>", "</s>");
            BtnSuperScript = Wrap("Superscript", "<sup>", "</sup>");
            BtnSubscript = Wrap("Subscript", "<sub>", "</sub>");
            // Removes every tag inside the selected source, links and images included, and leaves
            // tags outside it alone. For example, selecting "<b>Hi</b>" leaves "Hi".
            BtnFormatReset = Button("Format Reset", () => editor.SelectedText = Regex.Replace(editor.SelectedText, "<[^>]+>", ""));
            BtnFormatUndo = Button("Undo", () => editor.Undo());
            BtnFormatRedo = Button("Redo", () => editor.Undo());
            BtnPrint = Button("Print", null);
            BtnSpellCheck = Button("Spell Check", null);
            BtnSearch = Button("Search", null);
            // The colour is fixed here and in the next line (yellow highlight, red text), where
            // the editor's colour buttons let the user pick one.
            BtnHighlightColor = Wrap("Highlight Color", "<span style=\"background-color: yellow\">", "</span>");
            BtnFontColor = Wrap("Font Color", "<span style=\"color: red\">", "</span>");
            // The href is left empty for the user to type; no link dialog opens.
            BtnHyperlink = Wrap("Hyperlink", "<a href=\"\">", "</a>");
            // The selected text becomes the image source as it stands: selecting "pic.png" gives
            // <img src="pic.png">. No image dialog opens.
            BtnImage = Wrap("Image", "<img src=\"", "\">");
            BtnInsertYouTubeVideo = Button("Insert YouTube Video", null);
            BtnTable = Wrap("Table", "<table><tr><td>", "</td></tr></table>");
            BtnSymbol = Button("Symbol", null);
            // With an empty opening part, the rule is put after the selection and the selected
            // text itself is unchanged.
            BtnHorizontalRule = Wrap("Horizontal Rule", "", "<hr>");
            BtnOrderedList = Wrap("Ordered List", "<ol><li>", "</li></ol>");
            BtnUnOrderedList = Wrap("Unordered List", "<ul><li>", "</li></ul>");
            BtnAlignLeft = Wrap("Align Left", "<div style=\"text-align: left\">", "</div>");
            BtnAlignCenter = Wrap("Align Center", "<div style=\"text-align: center\">", "</div>");
            BtnAlignRight = Wrap("Align Right", "<div style=\"text-align: right\">", "</div>");
            BtnOutdent = Button("Outdent", null);
            BtnIndent = Wrap("Indent", "<blockquote>", "</blockquote>");
            BtnBodyStyle = Button("Body Style", null);
            // These view buttons and the two after them have no action, since the only view is the
            // HTML source text; in the editor they switch between design, source and preview.
            BtnHtmlPreview = Button("HTML Preview", null);
            BtnHTMLSourceEdit = Button("HTML Source", null);
            BtnWYSIWYGDesign = Button("Design", null);

            CmbFontName = new ToolStripFontComboBox();
            // The combo boxes here and below add a new span or tag around the selection on every
            // choice, so repeated choices nest rather than replace earlier formatting.
            CmbFontName.SelectedIndexChanged += (sender, e) => WrapSelection("<span style=\"font-family: " + FontNameOf(CmbFontName.SelectedItem) + "\">", "</span>");
            CmbFontSize = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            CmbFontSize.Items.AddRange(new object[] { "8pt", "10pt", "12pt", "14pt", "18pt", "24pt", "36pt" });
            CmbFontSize.SelectedIndexChanged += (sender, e) => WrapSelection("<span style=\"font-size: " + CmbFontSize.SelectedItem + "\">", "</span>");
            CmbTitleInsert = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            CmbTitleInsert.Items.AddRange(new object[] { "h1", "h2", "h3", "h4", "p" });
            CmbTitleInsert.SelectedIndexChanged += (sender, e) => WrapSelection("<" + CmbTitleInsert.SelectedItem + ">", "</" + CmbTitleInsert.SelectedItem + ">");

            for (int i = 0; i < separators.Length; i++)
            {
                separators[i] = new ToolStripSeparator();
            }
            ToolbarItemOverrider = new ToolbarItemOverrider(this);
        }

        private readonly ToolStripSeparator[] separators = new ToolStripSeparator[9];

        /// <summary>
        /// The view buttons go into the footer when the editor is first shown, unless a form has
        /// placed them on a strip of its own by then: Mono keeps a moved item in the strip it came
        /// from, which goes on laying it out and drawing it. An empty footer is hidden.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (ToolStripItem item in new ToolStripItem[] { BtnWYSIWYGDesign, BtnHTMLSourceEdit, BtnHtmlPreview })
            {
                if (item.Owner == null)
                {
                    ToolbarFooter.Items.Add(item);
                }
            }
            ToolbarFooter.Visible = ToolbarFooter.Items.Count > 0;
        }

        /// <summary>The inside of the document's body element.</summary>
        public string BodyHtml
        {
            get { return editor.Text; }
            set
            {
                Match body = BodyElement.Match(value ?? "");
                editor.Text = body.Success ? body.Groups[1].Value : value ?? "";
            }
        }

        /// <summary>The whole HTML document: what stands before and after the body is kept as set.</summary>
        public string DocumentHtml
        {
            get
            {
                string head = documentHead ?? "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"" + BodyStyle + "\">";
                return head + editor.Text + documentTail;
            }
            set
            {
                Match body = BodyElement.Match(value ?? "");
                if (body.Success)
                {
                    documentHead = value.Substring(0, body.Groups[1].Index);
                    documentTail = value.Substring(body.Groups[1].Index + body.Groups[1].Length);
                    editor.Text = body.Groups[1].Value;
                }
                else
                {
                    editor.Text = value ?? "";
                }
            }
        }

        public string BodyStyle { get; set; }

        public string DefaultFontFamily { get; set; }

        public string DefaultFontSizeInPt { get; set; }

        public string HeaderStyleContentElementID { get; set; }

        public ContextMenuStrip EditorContextMenuStrip
        {
            get { return editor.ContextMenuStrip; }
            set { editor.ContextMenuStrip = value; }
        }

        public ContextMenuStrip ToolbarContextMenuStrip { get; set; }

        public new HScrollProperties HorizontalScroll { get; set; }

        public new VScrollProperties VerticalScroll { get; set; }

        public bool z__ignore { get; set; }

        public UserOption Options { get; } = new UserOption();

        public SpellCheckOptions SpellCheckOptions { get; } = new SpellCheckOptions();

        public ToolbarItemOverrider ToolbarItemOverrider { get; private set; }

        public ToolStrip Toolbar1 { get; private set; }

        public ToolStrip Toolbar2 { get; private set; }

        public ToolStrip ToolbarFooter { get; private set; }

        public ToolStripFontComboBox CmbFontName { get; private set; }

        public ToolStripComboBox CmbFontSize { get; private set; }

        public ToolStripComboBox CmbTitleInsert { get; private set; }

        public ToolStripButton BtnNew { get; private set; }
        public ToolStripButton BtnOpen { get; private set; }
        public ToolStripButton BtnSave { get; private set; }
        public ToolStripButton BtnCut { get; private set; }
        public ToolStripButton BtnCopy { get; private set; }
        public ToolStripButton BtnPaste { get; private set; }
        public ToolStripButton BtnPasteFromMSWord { get; private set; }
        public ToolStripButton BtnBold { get; private set; }
        public ToolStripButton BtnItalic { get; private set; }
        public ToolStripButton BtnUnderline { get; private set; }
        public ToolStripButton BtnStrikeThrough { get; private set; }
        public ToolStripButton BtnSuperScript { get; private set; }
        public ToolStripButton BtnSubscript { get; private set; }
        public ToolStripButton BtnFormatReset { get; private set; }
        public ToolStripButton BtnFormatUndo { get; private set; }
        public ToolStripButton BtnFormatRedo { get; private set; }
        public ToolStripButton BtnPrint { get; private set; }
        public ToolStripButton BtnSpellCheck { get; private set; }
        public ToolStripButton BtnSearch { get; private set; }
        public ToolStripButton BtnHighlightColor { get; private set; }
        public ToolStripButton BtnFontColor { get; private set; }
        public ToolStripButton BtnHyperlink { get; private set; }
        public ToolStripButton BtnImage { get; private set; }
        public ToolStripButton BtnInsertYouTubeVideo { get; private set; }
        public ToolStripButton BtnTable { get; private set; }
        public ToolStripButton BtnSymbol { get; private set; }
        public ToolStripButton BtnHorizontalRule { get; private set; }
        public ToolStripButton BtnOrderedList { get; private set; }
        public ToolStripButton BtnUnOrderedList { get; private set; }
        public ToolStripButton BtnAlignLeft { get; private set; }
        public ToolStripButton BtnAlignCenter { get; private set; }
        public ToolStripButton BtnAlignRight { get; private set; }
        public ToolStripButton BtnOutdent { get; private set; }
        public ToolStripButton BtnIndent { get; private set; }
        public ToolStripButton BtnBodyStyle { get; private set; }
        public ToolStripButton BtnHtmlPreview { get; private set; }
        public ToolStripButton BtnHTMLSourceEdit { get; private set; }
        public ToolStripButton BtnWYSIWYGDesign { get; private set; }

        public ToolStripSeparator TlstrpSeparator1 { get { return separators[0]; } }
        public ToolStripSeparator TlstrpSeparator2 { get { return separators[1]; } }
        public ToolStripSeparator TlstrpSeparator3 { get { return separators[2]; } }
        public ToolStripSeparator TlstrpSeparator4 { get { return separators[3]; } }
        public ToolStripSeparator TlstrpSeparator5 { get { return separators[4]; } }
        public ToolStripSeparator TlstrpSeparator6 { get { return separators[5]; } }
        public ToolStripSeparator TlstrpSeparator7 { get { return separators[6]; } }
        public ToolStripSeparator TlstrpSeparator8 { get { return separators[7]; } }
        public ToolStripSeparator TlstrpSeparator9 { get { return separators[8]; } }

        private static string FontNameOf(object item)
        {
            var fontItem = item as FontComboBoxItem;
            return fontItem != null ? fontItem.Font.Name : Convert.ToString(item);
        }

        /// <summary>A toolbar button; one with no action is shown disabled, as this editor has no such command.</summary>
        private static ToolStripButton Button(string name, Action action)
        {
            var button = new ToolStripButton(name) { ToolTipText = name, Enabled = action != null };
            if (action != null)
            {
                button.Click += (sender, e) => action();
            }
            return button;
        }

        private ToolStripButton Wrap(string name, string before, string after)
        {
            return Button(name, () => WrapSelection(before, after));
        }

        /// <summary>
        /// Inserts the tags as source text where the editor would format rendered text, then
        /// reselects the original text inside them. For example, with "Hi" selected at 5 and
        /// "&lt;b&gt;", "&lt;/b&gt;": after the replacement the caret is at 5+3+2+4 = 14, so
        /// Select(8, 14-5-3-4 = 2) selects "Hi" again.
        /// </summary>
        private void WrapSelection(string before, string after)
        {
            int start = editor.SelectionStart;
            editor.SelectedText = before + editor.SelectedText + after;
            editor.Select(start + before.Length, editor.SelectionStart - start - before.Length - after.Length);
            editor.Focus();
        }
    }

    /// <summary>Gives the toolbar items under their plain names, so a form can place them on its own strip.</summary>
    public class ToolbarItemOverrider
    {
        internal ToolbarItemOverrider(WinFormHtmlEditor editor)
        {
            ToolbarItems = new ToolbarItems(editor);
        }

        public ToolbarItems ToolbarItems { get; private set; }
    }

    public class ToolbarItems
    {
        private readonly WinFormHtmlEditor editor;

        internal ToolbarItems(WinFormHtmlEditor editor)
        {
            this.editor = editor;
        }

        public ToolStripFontComboBox FontName { get { return editor.CmbFontName; } }
        public ToolStripComboBox FontSize { get { return editor.CmbFontSize; } }
        public ToolStripButton Bold { get { return editor.BtnBold; } }
        public ToolStripButton Italic { get { return editor.BtnItalic; } }
        public ToolStripButton Underline { get { return editor.BtnUnderline; } }
        public ToolStripButton StrikeThrough { get { return editor.BtnStrikeThrough; } }
        public ToolStripButton FormatReset { get { return editor.BtnFormatReset; } }
        public ToolStripButton Undo { get { return editor.BtnFormatUndo; } }
        public ToolStripButton Redo { get { return editor.BtnFormatRedo; } }
        public ToolStripButton HighlightColor { get { return editor.BtnHighlightColor; } }
        public ToolStripButton FontColor { get { return editor.BtnFontColor; } }
        public ToolStripButton Hyperlink { get { return editor.BtnHyperlink; } }
        public ToolStripButton Table { get { return editor.BtnTable; } }
        public ToolStripButton Image { get { return editor.BtnImage; } }
        public ToolStripButton OrderedList { get { return editor.BtnOrderedList; } }
        public ToolStripButton UnOrderedList { get { return editor.BtnUnOrderedList; } }
        public ToolStripButton AlignLeft { get { return editor.BtnAlignLeft; } }
        public ToolStripButton AlignCenter { get { return editor.BtnAlignCenter; } }
        public ToolStripButton AlignRight { get { return editor.BtnAlignRight; } }
        public ToolStripButton Outdent { get { return editor.BtnOutdent; } }
        public ToolStripButton Indent { get { return editor.BtnIndent; } }
        public ToolStripButton HtmlPreview { get { return editor.BtnHtmlPreview; } }
        public ToolStripButton HTMLSourceEdit { get { return editor.BtnHTMLSourceEdit; } }
        public ToolStripButton WYSIWYGDesign { get { return editor.BtnWYSIWYGDesign; } }
    }
}
