/*
 * Shows a grid whose combo column accepts typed text: the editor becomes an editable drop-down,
 * and validation adds any new text to the column's items.
 */
using System;
using System.Windows.Forms;

namespace CrystalDelivery
{
    public partial class frmErrorLog : Form
    {
        public frmErrorLog()
        {
            InitializeComponent();
        }

        private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is ComboBox comboBox)
            {
                comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            }
        }

        private void dataGridView1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex == colTestValue.Index)
            {
                object val = e.FormattedValue;
                // A combo cell value outside Items makes the grid raise DataError, so the typed
                // text is added before being stored.
                if (!colTestValue.Items.Contains(val))
                {
                    colTestValue.Items.Add(val);
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = val;
                }
            }
        }
    }
}
