// Stand-in for DevExpress's GridView: shows its GridControl's DataSource in the control's
// DataGridView, one grid column per GridColumn (bound by FieldName). A row handle is the row's
// index in the bound list (for a DataTable, its DefaultView, which is what the grid shows and
// sorts), so handles follow the grid's current order. The data is read and written through the
// list, and the layout (visible columns, order, widths, sort) is kept under a registry key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition
    {
        None,
        Top,
        Bottom
    }

    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
        RowFocus,
        RowFullFocus
    }

    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;

        /// <summary>Shows the row headers at the left of the rows.</summary>
        public bool ShowIndicator { get; set; } = true;

        /// <summary>Gives every other row a shaded background.</summary>
        public bool EnableAppearanceOddRow { get; set; }

        /// <summary>Rows are added in code (AddNewRow) only; the grid shows no empty row for typing one.</summary>
        public NewItemRowPosition NewItemRowPosition { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }

        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    /// <summary>
    /// Events: CustomDrawCell before each data cell is painted; CellValueChanging when the user
    /// toggles a check-box cell (before the value is written to the row) and on each change typed
    /// into a text cell (PostEditor writes it); RowUpdated from UpdateCurrentRow;
    /// CustomUnboundColumnData for a column whose FieldName is no field of the source; Click and
    /// DoubleClick with DXMouseEventArgs in the grid control's coordinates. Options and columns
    /// count from the next DataSource.
    /// </summary>
    public class GridView : BaseView
    {
        private const string SortValueName = "Sort";

        private OrderingDataGridView grid;
        private object dataSource;
        private IList list;
        private PropertyDescriptorCollection fields = new PropertyDescriptorCollection(null);
        private int focusedRowHandle = GridControl.InvalidRowHandle;
        private List<int> selectionBeforeControlClick;
        private int controlClickedRow;
        private string sortColumn;
        private ListSortDirection sortDirection;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public event RowCellCustomDrawEventHandler CustomDrawCell;

        public event CellValueChangedEventHandler CellValueChanging;

        public event RowObjectEventHandler RowUpdated;

        public event CustomColumnDataEventHandler CustomUnboundColumnData;

        public event EventHandler Click;

        public event EventHandler DoubleClick;

        public GridColumnCollection Columns { get; private set; }

        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();

        public DrawFocusRectStyle FocusRectStyle { get; set; }

        public int RowCount
        {
            get { return list != null ? list.Count : 0; }
        }

        public int DataRowCount
        {
            get { return RowCount; }
        }

        /// <summary>The current row of the grid (InvalidRowHandle when there is none).</summary>
        public int FocusedRowHandle
        {
            get
            {
                CurrencyManager currency = Currency();
                if (currency != null)
                {
                    return currency.Count > 0 && currency.Position >= 0 ? currency.Position : GridControl.InvalidRowHandle;
                }
                return focusedRowHandle;
            }
            set
            {
                CurrencyManager currency = Currency();
                if (currency != null && value >= 0 && value < currency.Count)
                {
                    currency.Position = value;
                }
                focusedRowHandle = value;
            }
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            return column == null ? null : CellValue(rowHandle, column.FieldName, column);
        }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            return CellValue(rowHandle, fieldName, Columns[fieldName]);
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (column != null)
            {
                SetRowCellValue(rowHandle, column.FieldName, value);
            }
        }

        /// <summary>Writes the field of the row; null becomes DBNull for a DataTable. An invalid handle changes nothing.</summary>
        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            object row = Row(rowHandle);
            PropertyDescriptor field = fields.Find(fieldName, true);
            if (row == null || field == null)
            {
                return;
            }
            field.SetValue(row, value ?? (row is DataRowView ? DBNull.Value : null));
        }

        /// <summary>The first row from startRowHandle on whose cell in the column shows this text, or InvalidRowHandle.</summary>
        public int LocateByDisplayText(int startRowHandle, GridColumn column, string text)
        {
            for (int rowHandle = Math.Max(0, startRowHandle); rowHandle < RowCount; rowHandle++)
            {
                if (Convert.ToString(GetRowCellValue(rowHandle, column)) == text)
                {
                    return rowHandle;
                }
            }
            return GridControl.InvalidRowHandle;
        }

        /// <summary>The selected rows in ascending order; the focused row when none is selected.</summary>
        public int[] GetSelectedRows()
        {
            var rows = new List<int>();
            if (grid != null)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    rows.Add(row.Index);
                }
            }
            if (rows.Count == 0 && Row(FocusedRowHandle) != null)
            {
                rows.Add(FocusedRowHandle);
            }
            rows.Sort();
            return rows.ToArray();
        }

        /// <summary>Removes the selected rows from the data source (a DataTable's rows are deleted).</summary>
        public void DeleteSelectedRows()
        {
            int[] rows = GetSelectedRows();
            Currency()?.EndCurrentEdit();
            for (int i = rows.Length - 1; i >= 0; i--)
            {
                list.RemoveAt(rows[i]);
            }
        }

        /// <summary>Adds a row to the data source and focuses it; UpdateCurrentRow commits it.</summary>
        public void AddNewRow()
        {
            if (list == null)
            {
                return;
            }
            grid?.EndEdit();
            CurrencyManager currency = Currency();
            if (currency != null)
            {
                currency.AddNew();
            }
            else
            {
                ((IBindingList)list).AddNew();
                focusedRowHandle = list.Count - 1;
            }
        }

        /// <summary>Posts the open cell editor, commits the focused row to the data source and raises RowUpdated.</summary>
        public void UpdateCurrentRow()
        {
            PostEditor();
            int rowHandle = FocusedRowHandle;
            object row = Row(rowHandle);
            CurrencyManager currency = Currency();
            if (currency != null)
            {
                currency.EndCurrentEdit();
                if (grid.Rows.Count != currency.Count)
                {
                    // Mono's DataView reports a committed new row as added a second time, and
                    // its DataGridView then shows the row twice: reload the rows.
                    currency.Refresh();
                }
            }
            else
            {
                (row as IEditableObject)?.EndEdit();
            }
            if (row != null)
            {
                RowUpdated?.Invoke(this, new RowObjectEventArgs(rowHandle, row));
            }
        }

        /// <summary>Posts the value in the open cell editor to the data source; the editor stays open.</summary>
        public void PostEditor()
        {
            if (grid != null && grid.IsCurrentCellInEditMode)
            {
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        public void InvalidateRows()
        {
            grid?.Invalidate();
        }

        /// <summary>Rows are never grouped here, so a row handle is its own data row handle.</summary>
        public int GetDataRowHandleByGroupRowHandle(int rowHandle)
        {
            return rowHandle;
        }

        /// <summary>Hit-tests a point in the grid control's coordinates (as DXMouseEventArgs give it).</summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            DataGridView.HitTestInfo hit = grid.HitTest(point.X, point.Y);
            bool inRowCell = hit.Type == DataGridViewHitTestType.Cell && hit.RowIndex >= 0;
            bool inRow = inRowCell || (hit.Type == DataGridViewHitTestType.RowHeader && hit.RowIndex >= 0);
            return new GridHitInfo(inRow, inRowCell, inRow ? hit.RowIndex : GridControl.InvalidRowHandle);
        }

        /// <summary>Keeps each column's visibility, order and width, and the sort, as values named "view.column".</summary>
        public void SaveLayoutToRegistry(string path)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                RememberLayout();
                foreach (GridColumn column in Columns)
                {
                    key.SetValue(LayoutValueName(column.LayoutName), column.Visible + "," + column.VisibleIndex + "," + column.Width);
                }
                key.SetValue(LayoutValueName(SortValueName), sortColumn == null ? "" : sortColumn + "," + sortDirection);
            }
        }

        public void RestoreLayoutFromRegistry(string path)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key == null)
                {
                    return;
                }
                foreach (GridColumn column in Columns)
                {
                    string[] parts = Convert.ToString(key.GetValue(LayoutValueName(column.LayoutName))).Split(',');
                    bool visible;
                    int index, width;
                    if (parts.Length == 3 && bool.TryParse(parts[0], out visible) && int.TryParse(parts[1], out index) && int.TryParse(parts[2], out width))
                    {
                        column.Visible = visible;
                        column.VisibleIndex = index;
                        column.Width = width;
                    }
                }
                string[] sort = Convert.ToString(key.GetValue(LayoutValueName(SortValueName))).Split(',');
                ListSortDirection direction;
                if (sort.Length == 2 && Enum.TryParse(sort[1], out direction))
                {
                    sortColumn = sort[0];
                    sortDirection = direction;
                    ApplySort();
                }
            }
        }

        protected override void OnGridControlChanged()
        {
            if (grid != null)
            {
                grid.CellPainting -= OnCellPainting;
                grid.CellFormatting -= OnCellFormatting;
                grid.EditingControlShowing -= OnEditingControlShowing;
                grid.CellMouseClick -= OnCellMouseClick;
                grid.KeyDown -= OnKeyDown;
                grid.MouseDown -= OnMouseDown;
                grid.MouseUp -= OnMouseUp;
                grid.MouseClick -= OnMouseClick;
                grid.MouseDoubleClick -= OnMouseDoubleClick;
            }
            grid = GridControl?.Grid;
            if (grid != null)
            {
                grid.CellPainting += OnCellPainting;
                grid.CellFormatting += OnCellFormatting;
                grid.EditingControlShowing += OnEditingControlShowing;
                grid.CellMouseClick += OnCellMouseClick;
                grid.KeyDown += OnKeyDown;
                grid.MouseDown += OnMouseDown;
                grid.MouseUp += OnMouseUp;
                grid.MouseClick += OnMouseClick;
                grid.MouseDoubleClick += OnMouseDoubleClick;
            }
        }

        /// <summary>Rebuilds the grid's columns from Columns and the options, then binds the source.</summary>
        internal void Bind(object source)
        {
            dataSource = source;
            list = source != null ? ListBindingHelper.GetList(source) as IList : null;
            fields = list != null ? ListBindingHelper.GetListItemProperties(list) : new PropertyDescriptorCollection(null);
            focusedRowHandle = list != null && list.Count > 0 ? 0 : GridControl.InvalidRowHandle;
            if (grid == null)
            {
                return;
            }
            RememberLayout();
            grid.DataSource = null;
            grid.Columns.Clear();
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            if (OptionsView.EnableAppearanceOddRow)
            {
                grid.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(242, 242, 247);
            }
            foreach (GridColumn column in Columns)
            {
                grid.Columns.Add(CreateGridViewColumn(column));
            }
            ApplyColumnOrder();
            grid.DataSource = source;
            ApplySort();
        }

        /// <summary>Orders the grid's columns by VisibleIndex (-1 last), keeping the collection's order among equals.</summary>
        internal void ApplyColumnOrder()
        {
            grid?.ShowInOrder(Columns.Where(c => Shown(c) != null).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex).Select(c => c.GridViewColumn));
        }

        private DataGridViewColumn CreateGridViewColumn(GridColumn column)
        {
            PropertyDescriptor field = fields.Find(column.FieldName, true);
            var shown = new DataGridViewTextBoxColumn();
            shown.DataPropertyName = field != null ? field.Name : "";
            shown.Name = column.LayoutName;
            shown.HeaderText = column.HeaderText;
            shown.Visible = column.Visible;
            if (column.Width > 0)
            {
                shown.Width = column.Width;
            }
            // A check-box column is drawn and toggled here (Mono's check-box cells handle only bool
            // values), so the grid itself never edits it.
            shown.ReadOnly = !IsEditable(column) || column.ColumnEdit is RepositoryItemCheckEdit;
            shown.Tag = column;
            column.GridViewColumn = shown;
            return shown;
        }

        private bool IsEditable(GridColumn column)
        {
            return fields.Find(column.FieldName, true) != null && column.OptionsColumn.AllowEdit
                && (column.ColumnEdit == null || (column.ColumnEdit.Enabled && !column.ColumnEdit.ReadOnly));
        }

        private DataGridViewColumn Shown(GridColumn column)
        {
            return column.GridViewColumn != null && column.GridViewColumn.DataGridView == grid && grid != null ? column.GridViewColumn : null;
        }

        private GridColumn ColumnAt(int columnIndex)
        {
            return grid != null && columnIndex >= 0 && columnIndex < grid.Columns.Count ? grid.Columns[columnIndex].Tag as GridColumn : null;
        }

        private object Row(int rowHandle)
        {
            return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        private object CellValue(int rowHandle, string fieldName, GridColumn column)
        {
            object row = Row(rowHandle);
            if (row == null)
            {
                return null;
            }
            PropertyDescriptor field = fields.Find(fieldName, true);
            if (field != null)
            {
                return field.GetValue(row);
            }
            return column != null ? UnboundValue(column, rowHandle) : null;
        }

        private object UnboundValue(GridColumn column, int rowHandle)
        {
            var e = new CustomColumnDataEventArgs(column, rowHandle);
            CustomUnboundColumnData?.Invoke(this, e);
            return e.Value;
        }

        private static bool IsPassword(GridColumn column)
        {
            var textEdit = column?.ColumnEdit as RepositoryItemTextEdit;
            return textEdit != null && textEdit.UseSystemPasswordChar;
        }

        private string LayoutValueName(string item)
        {
            return (string.IsNullOrEmpty(Name) ? "GridView" : Name) + "." + item;
        }

        private CurrencyManager Currency()
        {
            return grid != null && dataSource != null && grid.BindingContext != null ? grid.BindingContext[dataSource] as CurrencyManager : null;
        }

        /// <summary>Keeps the user's column and sort changes across a new DataSource and into the saved layout.</summary>
        private void RememberLayout()
        {
            foreach (GridColumn column in Columns)
            {
                DataGridViewColumn shown = Shown(column);
                if (shown != null)
                {
                    column.TakeLayout(shown);
                }
            }
            var sorted = grid?.SortedColumn?.Tag as GridColumn;
            if (sorted != null)
            {
                sortColumn = sorted.LayoutName;
                sortDirection = grid.SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
        }

        private void ApplySort()
        {
            GridColumn column = Columns.FirstOrDefault(c => c.LayoutName == sortColumn);
            DataGridViewColumn shown = column != null ? Shown(column) : null;
            if (shown != null && grid.DataSource != null && shown.DataPropertyName.Length > 0 && shown.SortMode != DataGridViewColumnSortMode.NotSortable)
            {
                grid.Sort(shown, sortDirection);
            }
        }

        /// <summary>
        /// Raises CustomDrawCell on the cell's background and border; unless a handler set Handled,
        /// the cell is then painted as usual (a check-box cell as its check box).
        /// </summary>
        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            var check = column?.ColumnEdit as RepositoryItemCheckEdit;
            if (e.RowIndex < 0 || column == null || (CustomDrawCell == null && check == null))
            {
                return;
            }
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            using (var brush = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
            {
                e.Graphics.FillRectangle(brush, e.CellBounds);
            }
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);
            var args = new RowCellCustomDrawEventArgs(e.RowIndex, column, e.CellBounds, e.Graphics);
            CustomDrawCell?.Invoke(this, args);
            if (!args.Handled && check != null)
            {
                var box = new Rectangle(e.CellBounds.X + (e.CellBounds.Width - 13) / 2, e.CellBounds.Y + (e.CellBounds.Height - 13) / 2, 13, 13);
                ButtonState state = check.IsChecked(GetRowCellValue(e.RowIndex, column)) ? ButtonState.Checked : ButtonState.Normal;
                ControlPaint.DrawCheckBox(e.Graphics, box, IsEditable(column) ? state : state | ButtonState.Inactive);
            }
            else if (!args.Handled)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            }
            e.Handled = true;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (column == null || e.RowIndex < 0)
            {
                return;
            }
            if (column.GridViewColumn.DataPropertyName.Length == 0)
            {
                e.Value = UnboundValue(column, e.RowIndex);
            }
            if (IsPassword(column) && e.Value != null)
            {
                e.Value = new string('*', Convert.ToString(e.Value).Length);
                e.FormattingApplied = true;
            }
        }

        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var textBox = e.Control as TextBox;
            if (textBox != null && grid.CurrentCell != null)
            {
                textBox.UseSystemPasswordChar = IsPassword(ColumnAt(grid.CurrentCell.ColumnIndex));
                textBox.TextChanged -= OnEditorTextChanged;
                textBox.TextChanged += OnEditorTextChanged;
            }
        }

        /// <summary>Each change typed into a text cell raises CellValueChanging with the text so far.</summary>
        private void OnEditorTextChanged(object sender, EventArgs e)
        {
            DataGridViewCell cell = grid.CurrentCell;
            GridColumn column = cell != null ? ColumnAt(cell.ColumnIndex) : null;
            if (column == null || !grid.IsCurrentCellInEditMode || grid.EditingControl != sender)
            {
                return;
            }
            CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(cell.RowIndex, column, ((TextBox)sender).Text));
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.RowIndex >= 0)
            {
                ToggleCheck(e.RowIndex, ColumnAt(e.ColumnIndex));
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && grid.CurrentCell != null && !grid.IsCurrentCellInEditMode)
            {
                e.Handled = ToggleCheck(grid.CurrentCell.RowIndex, ColumnAt(grid.CurrentCell.ColumnIndex));
            }
        }

        /// <summary>
        /// Toggles an editable check-box cell: EditValueChanging (Cancel stops it), CellValueChanging
        /// with the new value, the value written to the row, then CheckedChanged.
        /// </summary>
        private bool ToggleCheck(int rowHandle, GridColumn column)
        {
            var check = column?.ColumnEdit as RepositoryItemCheckEdit;
            if (check == null || !IsEditable(column))
            {
                return false;
            }
            object oldValue = GetRowCellValue(rowHandle, column);
            object value = check.ValueOf(!check.IsChecked(oldValue));
            if (!check.OnEditValueChanging(oldValue, value))
            {
                CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
                SetRowCellValue(rowHandle, column, value);
                grid.InvalidateCell(column.GridViewColumn.Index, rowHandle);
                check.OnCheckedChanged();
            }
            return true;
        }

        /// <summary>
        /// Mono's DataGridView drops the other selected rows on a Ctrl+click, so the selection before
        /// the click is kept here and the clicked row toggled in it on the mouse-up.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            selectionBeforeControlClick = null;
            int row = grid.HitTest(e.X, e.Y).RowIndex;
            if (grid.MultiSelect && e.Button == MouseButtons.Left && (Control.ModifierKeys & Keys.Control) != 0 && row >= 0)
            {
                selectionBeforeControlClick = grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).ToList();
                controlClickedRow = row;
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            List<int> selection = selectionBeforeControlClick;
            selectionBeforeControlClick = null;
            if (selection == null)
            {
                return;
            }
            if (!selection.Remove(controlClickedRow))
            {
                selection.Add(controlClickedRow);
            }
            grid.ClearSelection();
            foreach (int row in selection.Where(r => r < grid.Rows.Count))
            {
                grid.Rows[row].Selected = true;
            }
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            Click?.Invoke(this, new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            DoubleClick?.Invoke(this, new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
        }
    }
}
