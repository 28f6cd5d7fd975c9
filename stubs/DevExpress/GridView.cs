// Stand-in for the DevExpress grid view and columns: sorts, groups and maps the bound list's rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        Ascending,
        Descending
    }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        /// <summary>
        /// AllowEdit, AllowFocus and ReadOnly all start false here, unlike DevExpress, where
        /// AllowEdit and AllowFocus start true.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowFocus { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class GridColumn
    {
        private string caption = "";
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;

        // Set once the grid has shown the view, so later changes rebuild the grid's columns.
        internal DevExpress.XtraGrid.Views.Grid.GridView View;

        public GridColumn()
        {
            OptionsColumn = new OptionsColumn();
        }

        public string Name { get; set; }
        public string FieldName { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; private set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value; Changed(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(); }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            // Setting VisibleIndex leaves Visible as it is here, unlike DevExpress, where a
            // non-negative index shows the column and -1 hides it.
            set { visibleIndex = value; Changed(); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; Changed(); }
        }

        private void Changed()
        {
            if (View != null && View.GridControl != null)
            {
                View.GridControl.Rebuild(true);
            }
        }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; private set; }
        public ColumnSortOrder SortOrder { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            if (GridControl != null)
            {
                GridControl.Rebuild(true);
            }
        }
    }

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(GridColumn column, int rowHandle, string displayText)
        {
            Column = column;
            RowHandle = rowHandle;
            DisplayText = displayText;
        }

        public GridColumn Column { get; private set; }
        public int RowHandle { get; private set; }
        public string DisplayText { get; set; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class OptionsBehavior
    {
        /// <summary>
        /// Nothing reads AutoExpandAllGroups: every group's rows are always listed, as if expanded,
        /// while DevExpress starts groups collapsed unless it is set.
        /// </summary>
        public bool AutoExpandAllGroups { get; set; }
    }

    public class OptionsCustomization
    {
        public bool AllowFilter { get; set; }
    }

    public class OptionsDetail
    {
        public bool EnableMasterViewMode { get; set; }
        public bool ShowDetailTabs { get; set; }
    }

    public class OptionsSelection
    {
        public bool MultiSelect { get; set; }
    }

    public class OptionsView
    {
        public bool ShowDetailButtons { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowVertLines { get; set; }
    }

    // One displayed row: a data row (Handle >= 0, Item set) or a group header (Handle -1).
    internal class RowInfo
    {
        public int Handle;
        public object Item;
        public string GroupText;
    }

    public class GridView : BaseView
    {
        public GridView()
        {
            BorderStyle = BorderStyles.Default;
            Columns = new List<GridColumn>();
            SortInfo = new List<GridColumnSortInfo>();
            OptionsBehavior = new OptionsBehavior();
            OptionsCustomization = new OptionsCustomization();
            OptionsDetail = new OptionsDetail();
            OptionsSelection = new OptionsSelection();
            // ShowGroupPanel and ShowDetailButtons start false here, unlike DevExpress, which
            // shows the group panel and detail buttons by default.
            OptionsView = new OptionsView { ShowIndicator = true, ShowVertLines = true };
            Shown = new List<GridColumn>();
            Rows = new List<RowInfo>();
            Handles = new List<int>();
        }

        public event SelectionChangedEventHandler SelectionChanged;
        public event RowCellCustomDrawEventHandler CustomDrawCell;

        public BorderStyles BorderStyle { get; set; }
        public List<GridColumn> Columns { get; private set; }
        /// <summary>
        /// Any GroupCount above zero groups by the first SortInfo column only, unlike DevExpress,
        /// which nests one group level per counted column.
        /// </summary>
        public int GroupCount { get; set; }
        public string GroupPanelText { get; set; }
        public OptionsBehavior OptionsBehavior { get; private set; }
        public OptionsCustomization OptionsCustomization { get; private set; }
        public OptionsDetail OptionsDetail { get; private set; }
        public OptionsSelection OptionsSelection { get; private set; }
        public OptionsView OptionsView { get; private set; }
        public List<GridColumnSortInfo> SortInfo { get; private set; }

        // The grid's columns in display order, its rows, and each row handle's list index.
        internal List<GridColumn> Shown { get; private set; }
        internal List<RowInfo> Rows { get; set; }
        internal List<int> Handles { get; set; }

        // Selected group rows are handed back too, with their negative handle, as the grid does.
        public int[] GetSelectedRows()
        {
            List<int> result = new List<int>();
            if (GridControl != null)
            {
                foreach (int index in GridControl.SelectedRowIndexes())
                {
                    if (index < Rows.Count)
                    {
                        result.Add(Rows[index].Handle);
                    }
                }
            }
            result.Sort();
            return result.ToArray();
        }

        public int GetDataSourceRowIndex(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < Handles.Count ? Handles[rowHandle] : -1;
        }

        internal void UpdateShownColumns()
        {
            foreach (GridColumn column in Columns)
            {
                column.View = this;
            }
            Shown.Clear();
            Shown.AddRange(Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex));
        }

        // Orders the list by SortInfo (ties keep list order) and, when grouped, puts a header row
        // before each run of equal values of the first sort column.
        internal List<RowInfo> BuildRows(IList list, List<int> handles)
        {
            List<RowInfo> rows = new List<RowInfo>();
            if (list == null)
            {
                return rows;
            }
            List<int> order = Enumerable.Range(0, list.Count).ToList();
            order.Sort((a, b) =>
            {
                foreach (GridColumnSortInfo info in SortInfo)
                {
                    int c = Compare(GetValue(list[a], info.Column), GetValue(list[b], info.Column));
                    if (c != 0)
                    {
                        return info.SortOrder == ColumnSortOrder.Descending ? -c : c;
                    }
                }
                return a.CompareTo(b);
            });
            GridColumn groupColumn = GroupCount > 0 && SortInfo.Count > 0 ? SortInfo[0].Column : null;
            object groupValue = null;
            foreach (int index in order)
            {
                if (groupColumn != null)
                {
                    object value = GetValue(list[index], groupColumn);
                    if (handles.Count == 0 || !Equals(value, groupValue))
                    {
                        groupValue = value;
                        // Every group row gets handle -1 here, while DevExpress gives each group
                        // row its own negative handle.
                        rows.Add(new RowInfo { Handle = -1, GroupText = groupColumn.Caption + ": " + Convert.ToString(value) });
                    }
                }
                rows.Add(new RowInfo { Handle = handles.Count, Item = list[index] });
                handles.Add(index);
            }
            return rows;
        }

        internal static object GetValue(object item, GridColumn column)
        {
            if (item == null || string.IsNullOrEmpty(column.FieldName))
            {
                return null;
            }
            PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(column.FieldName, false);
            return property == null ? null : property.GetValue(item);
        }

        private static int Compare(object x, object y)
        {
            if (x == null || y == null)
            {
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            }
            if (x.GetType() == y.GetType() && x is IComparable)
            {
                return ((IComparable)x).CompareTo(y);
            }
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }

        internal void RaiseSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e)
        {
            if (CustomDrawCell != null)
            {
                CustomDrawCell(this, e);
            }
        }
    }
}
