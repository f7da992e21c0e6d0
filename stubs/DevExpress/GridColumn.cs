// Stand-in for DevExpress.XtraGrid.Columns: a grid column bound to a data field by FieldName, and
// the view's column collection (indexed by FieldName).
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
    }

    /// <summary>
    /// Visible is true unless set otherwise; VisibleIndex orders the visible columns. Changes to
    /// Caption, Visible, VisibleIndex and Width show at once; ColumnEdit and the options count from
    /// the next DataSource.
    /// </summary>
    public class GridColumn
    {
        private string caption = "";
        /// <summary>
        /// A new column starts visible here while VisibleIndex stays -1, and the two are kept
        /// apart. In DevExpress, Visible follows VisibleIndex: a new column is hidden until it gets
        /// a non-negative VisibleIndex, and setting Visible to true gives it one.
        /// </summary>
        private bool visible = true;
        private int visibleIndex = -1;
        private int width;

        public string Name { get; set; }

        public string FieldName { get; set; } = "";

        public RepositoryItem ColumnEdit { get; set; }

        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();

        internal GridView View { get; set; }

        internal DataGridViewColumn GridViewColumn { get; set; }

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value ?? "";
                if (GridViewColumn != null)
                {
                    GridViewColumn.HeaderText = HeaderText;
                }
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (GridViewColumn != null)
                {
                    GridViewColumn.Visible = value;
                }
            }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                visibleIndex = value;
                View?.ApplyColumnOrder();
            }
        }

        public int Width
        {
            get { return width; }
            set
            {
                width = value;
                if (GridViewColumn != null && value > 0)
                {
                    GridViewColumn.Width = value;
                }
            }
        }

        /// <summary>Takes over what the user changed in the grid: visibility, position and width.</summary>
        internal void TakeLayout(DataGridViewColumn shown)
        {
            visible = shown.Visible;
            visibleIndex = shown.DisplayIndex;
            width = shown.Width;
        }

        internal string HeaderText
        {
            get { return caption.Length > 0 ? caption : FieldName; }
        }

        internal string LayoutName
        {
            get { return string.IsNullOrEmpty(Name) ? FieldName : Name; }
        }

        public override string ToString()
        {
            return HeaderText;
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridView view;

        internal GridColumnCollection(GridView view)
        {
            this.view = view;
        }

        /// <summary>The column with this FieldName (or else this Name), or null.</summary>
        public GridColumn this[string fieldName]
        {
            get
            {
                foreach (GridColumn column in this)
                {
                    if (column.FieldName == fieldName)
                    {
                        return column;
                    }
                }
                foreach (GridColumn column in this)
                {
                    if (column.Name == fieldName)
                    {
                        return column;
                    }
                }
                return null;
            }
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns)
            {
                Add(column);
            }
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item.View = view;
            base.InsertItem(index, item);
        }
    }
}
