// Stand-in for DevExpress.XtraEditors and its Controls namespace: TextEdit and ButtonEdit over a
// WinForms TextBox, LabelControl over a Label, and the editor event argument types.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit();
        }

        public RepositoryItemTextEdit Properties { get; protected set; }
    }

    /// <summary>A text editor with a list of editor buttons in Properties.Buttons.</summary>
    public class ButtonEdit : TextEdit
    {
        public ButtonEdit()
        {
            Properties = new RepositoryItemButtonEdit();
        }

        public new RepositoryItemButtonEdit Properties
        {
            get { return (RepositoryItemButtonEdit)base.Properties; }
            private set { base.Properties = value; }
        }
    }

    /// <summary>A label whose Appearance fore colour applies once Appearance.Options.UseForeColor is on.</summary>
    public class LabelControl : Label
    {
        public LabelControl()
        {
            Appearance.Changed += (sender, e) =>
            {
                if (Appearance.Options.UseForeColor)
                {
                    ForeColor = Appearance.ForeColor;
                }
            };
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat,
        HotFlat,
        UltraFlat,
        Style3D,
        Office2003
    }

    public enum CheckBoxStyle
    {
        Default,
        CheckBox,
        Radio
    }

    public class CheckBoxOptions
    {
        public CheckBoxStyle Style { get; set; }
    }

    public class EditorButton
    {
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; private set; }
    }

    /// <summary>Asks which value a check box's state stands for; a handler sets Value and Handled.</summary>
    public class QueryValueByCheckStateEventArgs : EventArgs
    {
        public QueryValueByCheckStateEventArgs(CheckState checkState, object value)
        {
            CheckState = checkState;
            Value = value;
        }

        public CheckState CheckState { get; private set; }

        public object Value { get; set; }

        public bool Handled { get; set; }
    }

    public delegate void QueryValueByCheckStateEventHandler(object sender, QueryValueByCheckStateEventArgs e);

    /// <summary>Raised before an editor's value changes; Cancel keeps the old value.</summary>
    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}
