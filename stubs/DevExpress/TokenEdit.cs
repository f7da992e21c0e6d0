// Stand-in for DevExpress's TokenEdit: a text box holding tokens (here e-mail addresses) split by
// the Separators. ValidateToken decides which typed tokens are kept: EditValue gives the valid
// ones joined by EditValueSeparatorChar, and DoValidate (also run when the box is left) rewrites
// the text to them, so an invalid token disappears from view.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum TokenEditAutoHeightMode
    {
        Default,
        RestrictedExpand,
        Expand
    }

    public enum TokenEditDropDownShowMode
    {
        Default,
        Regular,
        Outlook
    }

    public enum TokenEditMode
    {
        Default,
        Manual,
        TokenList
    }

    public enum TokenEditGlyphLocation
    {
        Default,
        Before,
        After
    }

    public class TokenEditToken
    {
        public TokenEditToken(string description, object value)
        {
            Description = description;
            Value = value;
        }

        public string Description { get; private set; }

        public object Value { get; private set; }
    }

    public class TokenEditTokenCollection : Collection<TokenEditToken>
    {
        public void AddToken(string description, object value)
        {
            Add(new TokenEditToken(description, value));
        }
    }

    public class TokenEditValidateTokenEventArgs : EventArgs
    {
        public TokenEditValidateTokenEventArgs(string description, object value)
        {
            Description = description;
            Value = value;
            IsValid = true;
        }

        public string Description { get; private set; }

        public object Value { get; private set; }

        public bool IsValid { get; set; }
    }

    public delegate void TokenEditValidateTokenEventHandler(object sender, TokenEditValidateTokenEventArgs e);

    public class TokenEdit : TextBox
    {
        public RepositoryItemTokenEdit Properties { get; } = new RepositoryItemTokenEdit();

        public event TokenEditValidateTokenEventHandler ValidateToken;

        /// <summary>The valid tokens' values joined by EditValueSeparatorChar ("" when there are none).</summary>
        public object EditValue
        {
            get { return string.Join(Properties.EditValueSeparatorChar.ToString(), ValidTokens().Select(t => Convert.ToString(t.Value))); }
            set
            {
                string[] values = Convert.ToString(value).Split(new[] { Properties.EditValueSeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                Text = string.Join(Properties.EditValueSeparatorChar + " ", values.Select(v => DescriptionOf(v.Trim())));
            }
        }

        /// <summary>Rewrites the text to the valid tokens; true when no token was dropped.</summary>
        public bool DoValidate()
        {
            int typed = TypedTokens().Count();
            List<TokenEditToken> valid = ValidTokens();
            Text = string.Join(Properties.EditValueSeparatorChar + " ", valid.Select(t => t.Description));
            return valid.Count == typed;
        }

        /// <summary>The typed text is part of the box already, so there is no separate editor to close.</summary>
        public void CloseTextEditor(bool post)
        {
        }

        /// <summary>Puts the caret after the last token and a separator, ready for the next one.</summary>
        public void ActivateTextEditor()
        {
            Focus();
            if (TextLength > 0)
            {
                Text += Properties.EditValueSeparatorChar + " ";
            }
            SelectionStart = TextLength;
            SelectionLength = 0;
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            DoValidate();
            base.OnValidating(e);
        }

        private IEnumerable<string> TypedTokens()
        {
            string[] separators = Properties.Separators.Count > 0 ? Properties.Separators.ToArray() : new[] { Properties.EditValueSeparatorChar.ToString() };
            return Text.Split(separators, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).Where(t => t.Length > 0);
        }

        private List<TokenEditToken> ValidTokens()
        {
            var valid = new List<TokenEditToken>();
            foreach (string description in TypedTokens())
            {
                TokenEditToken known = Properties.Tokens.FirstOrDefault(t => t.Description == description);
                var e = new TokenEditValidateTokenEventArgs(description, known != null ? known.Value : description);
                ValidateToken?.Invoke(this, e);
                if (e.IsValid)
                {
                    valid.Add(new TokenEditToken(description, e.Value));
                }
            }
            return valid;
        }

        private string DescriptionOf(string value)
        {
            TokenEditToken known = Properties.Tokens.FirstOrDefault(t => Convert.ToString(t.Value) == value);
            return known != null ? known.Description : value;
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTokenEdit : RepositoryItem
    {
        public TokenEditTokenCollection Tokens { get; } = new TokenEditTokenCollection();

        public List<string> Separators { get; } = new List<string>();

        public char EditValueSeparatorChar { get; set; } = ',';

        public TokenEditAutoHeightMode AutoHeightMode { get; set; }

        public TokenEditDropDownShowMode DropDownShowMode { get; set; }

        public TokenEditMode EditMode { get; set; }

        public TokenEditGlyphLocation TokenGlyphLocation { get; set; }

        public int MaxExpandLines { get; set; }

        /// <summary>Tokens are plain data here, so there is no display to hold back between the two.</summary>
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }
    }
}
