// Stand-in for DevExpress's GridControl: a WinForms control hosting a DataGridView that its main
// view (a GridView) fills from DataSource.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        /// <summary>The row handle methods answer for "no such row".</summary>
        public const int InvalidRowHandle = int.MinValue;

        private BaseView mainView;
        private object dataSource;

        public GridControl()
        {
            Grid = new OrderingDataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                BackgroundColor = System.Drawing.SystemColors.Window
            };
            Controls.Add(Grid);
        }

        internal OrderingDataGridView Grid { get; private set; }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null)
                {
                    value.GridControl = this;
                    if (dataSource != null)
                    {
                        (value as GridView)?.Bind(dataSource);
                    }
                }
            }
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();

        /// <summary>A DataTable, DataView or list; the main view shows its rows by the columns' FieldName.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                (mainView as GridView)?.Bind(value);
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// The control's DataGridView. Mono's ignores AllowUserToOrderColumns, so here a column header
    /// dragged onto another takes that column's place. Mono raises a release's click before its MouseUp,
    /// so the drop is the header click where the button goes up, and that click does not sort.
    /// </summary>
    internal sealed class OrderingDataGridView : DataGridView
    {
        private DataGridViewColumn dragged;

        /// <summary>
        /// Shows the columns in this order. Mono does not shift the other columns when one column's
        /// DisplayIndex is set (it orders them by DisplayIndex, then Index), so each in turn goes past the last.
        /// </summary>
        internal void ShowInOrder(IEnumerable<DataGridViewColumn> columns)
        {
            foreach (DataGridViewColumn column in columns.ToList())
            {
                column.DisplayIndex = Columns.Count;
            }
        }

        /// <summary>A press in a header, but not in the 4 pixels at its right edge where Mono resizes the column, starts a drag.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            HitTestInfo hit = HitTest(e.X, e.Y);
            bool header = e.Button == MouseButtons.Left && hit.Type == DataGridViewHitTestType.ColumnHeader;
            dragged = header && e.X < GetCellDisplayRectangle(hit.ColumnIndex, -1, false).Right - 4 ? Columns[hit.ColumnIndex] : null;
            base.OnMouseDown(e);
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (dragged == null || e.ColumnIndex == dragged.Index)
            {
                base.OnColumnHeaderMouseClick(e);
                return;
            }
            List<DataGridViewColumn> order = Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).ToList();
            order.Remove(dragged);
            order.Insert(Columns[e.ColumnIndex].DisplayIndex, dragged);
            dragged = null;
            ShowInOrder(order);
        }
    }
}
