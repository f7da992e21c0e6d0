// Stand-in for DevExpress.XtraGrid.Views.Base and Views.Grid.ViewInfo: the base of the grid views,
// the event argument types the grid view raises, and the hit-test result.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;

        public string Name { get; set; }

        /// <summary>The control the view shows in; set by the designer code or by GridControl.MainView.</summary>
        public GridControl GridControl
        {
            get { return gridControl; }
            set
            {
                if (gridControl != value)
                {
                    gridControl = value;
                    OnGridControlChanged();
                }
            }
        }

        protected virtual void OnGridControlChanged()
        {
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>Raised for each data cell before it is painted; Handled skips the cell's own text.</summary>
    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, Rectangle bounds, Graphics graphics)
        {
            RowHandle = rowHandle;
            Column = column;
            Bounds = bounds;
            Cache = new GraphicsCache(graphics);
        }

        public int RowHandle { get; private set; }

        public GridColumn Column { get; private set; }

        public Rectangle Bounds { get; private set; }

        public GraphicsCache Cache { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; private set; }

        public GridColumn Column { get; private set; }

        public object Value { get; private set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class RowObjectEventArgs : EventArgs
    {
        public RowObjectEventArgs(int rowHandle, object row)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; private set; }

        /// <summary>The data row: a DataRowView for a DataTable source.</summary>
        public object Row { get; private set; }
    }

    public delegate void RowObjectEventHandler(object sender, RowObjectEventArgs e);

    /// <summary>Asks the value of a column whose FieldName is not a field of the data source.</summary>
    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
        }

        public GridColumn Column { get; private set; }

        /// <summary>The row handle of the row asked about.</summary>
        public int ListSourceRowIndex { get; private set; }

        public object Value { get; set; }
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies under a point of the grid: a row (its header or a cell) and its handle.</summary>
    public class GridHitInfo
    {
        internal GridHitInfo(bool inRow, bool inRowCell, int rowHandle)
        {
            InRow = inRow;
            InRowCell = inRowCell;
            RowHandle = rowHandle;
        }

        public bool InRow { get; private set; }

        public bool InRowCell { get; private set; }

        public int RowHandle { get; private set; }
    }
}
