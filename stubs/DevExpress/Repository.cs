// Stand-in for DevExpress.XtraEditors.Repository: the editor settings that grid columns (ColumnEdit)
// and the editors' Properties carry.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }

        /// <summary>A grid column edited with a disabled or read-only item shows its values but takes no edits.</summary>
        public bool Enabled { get; set; } = true;

        public bool ReadOnly { get; set; }

        public BorderStyles BorderStyle { get; set; }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        /// <summary>In a grid column, the cells show and take their text masked.</summary>
        public bool UseSystemPasswordChar { get; set; }

        public Padding Padding { get; set; }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
    }

    /// <summary>
    /// A check box in a grid column: the cell stores ValueChecked or ValueUnchecked (true and false
    /// unless set). When the user toggles it (click or space) the grid raises EditValueChanging
    /// (Cancel keeps the old value), the view's CellValueChanging, writes the value to the row, then
    /// raises CheckedChanged. QueryValueByCheckState may supply the value for a state.
    /// </summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public object ValueChecked { get; set; } = true;

        public object ValueUnchecked { get; set; } = false;

        public CheckBoxOptions CheckBoxOptions { get; } = new CheckBoxOptions();

        public event EventHandler CheckedChanged;

        public event QueryValueByCheckStateEventHandler QueryValueByCheckState;

        public event ChangingEventHandler EditValueChanging;

        internal object ValueOf(bool isChecked)
        {
            var e = new QueryValueByCheckStateEventArgs(isChecked ? CheckState.Checked : CheckState.Unchecked, isChecked ? ValueChecked : ValueUnchecked);
            QueryValueByCheckState?.Invoke(this, e);
            return e.Value;
        }

        /// <summary>True when the stored value is ValueChecked (compared as text too, so 1 matches 1L).</summary>
        internal bool IsChecked(object value)
        {
            return Equals(value, ValueChecked) || (value is IConvertible && ValueChecked is IConvertible
                && Convert.ToString(value, CultureInfo.InvariantCulture) == Convert.ToString(ValueChecked, CultureInfo.InvariantCulture));
        }

        /// <summary>Raises EditValueChanging; true when a handler cancelled the change.</summary>
        internal bool OnEditValueChanging(object oldValue, object newValue)
        {
            var e = new ChangingEventArgs(oldValue, newValue);
            EditValueChanging?.Invoke(this, e);
            return e.Cancel;
        }

        internal void OnCheckedChanged()
        {
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
