// Stand-in for the DevExpress grid control, on a Windows Forms DataGridView that paints every cell itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        private const TextFormatFlags CellText =
            TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis;

        private object dataSource;
        private BaseView mainView;
        private bool rebuilding;
        private List<object> selectedItems = new List<object>();

        public GridControl()
        {
            // Cells are always read-only in this stub, while the DevExpress grid view edits cells
            // in place unless its OptionsBehavior.Editable is turned off.
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            AutoGenerateColumns = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            BackgroundColor = SystemColors.Window;
            RepositoryItems = new List<RepositoryItem>();
            ViewCollection = new List<BaseView>();
        }

        // Hides DataGridView.DataSource so the rows are built from the view, never bound by the base.
        public new object DataSource
        {
            get { return dataSource; }
            set
            {
                IBindingList old = dataSource as IBindingList;
                if (old != null)
                {
                    old.ListChanged -= OnListChanged;
                }
                dataSource = value;
                IBindingList list = value as IBindingList;
                if (list != null)
                {
                    list.ListChanged += OnListChanged;
                }
                Rebuild(false);
            }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null && value.GridControl == null)
                {
                    value.GridControl = this;
                }
                Rebuild(true);
            }
        }

        public List<RepositoryItem> RepositoryItems { get; private set; }
        public List<BaseView> ViewCollection { get; private set; }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            Rebuild(false);
        }

        internal IEnumerable<int> SelectedRowIndexes()
        {
            foreach (DataGridViewRow row in SelectedRows)
            {
                yield return row.Index;
            }
        }

        // Rebuilds the rows from the list (and the columns from the view when asked), keeps the
        // selected items selected, and raises SelectionChanged when the selected items changed.
        internal void Rebuild(bool columns)
        {
            // Only a GridView main view is drawn in this stub; with any other view, such as the
            // card and layout views of the DevExpress grid, the rows and columns are left as they
            // were.
            GridView view = mainView as GridView;
            if (view == null || rebuilding || IsDisposed)
            {
                return;
            }
            rebuilding = true;
            try
            {
                if (columns)
                {
                    Rows.Clear();
                    Columns.Clear();
                    view.UpdateShownColumns();
                    foreach (GridColumn column in view.Shown)
                    {
                        DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
                        c.Name = column.Name;
                        c.HeaderText = column.Caption;
                        c.Width = Math.Max(column.Width, 5);
                        // Header clicks never sort in this stub, while the DevExpress grid view
                        // sorts by a clicked column header unless sorting is turned off.
                        c.SortMode = DataGridViewColumnSortMode.NotSortable;
                        Columns.Add(c);
                    }
                    MultiSelect = view.OptionsSelection.MultiSelect;
                    RowHeadersVisible = view.OptionsView.ShowIndicator;
                    BorderStyle = view.BorderStyle == BorderStyles.NoBorder ? BorderStyle.None : BorderStyle.FixedSingle;
                }
                List<int> handles = new List<int>();
                List<RowInfo> rows = view.BuildRows(Columns.Count > 0 ? dataSource as IList : null, handles);
                bool same = rows.Count == view.Rows.Count && rows.Count == Rows.Count;
                for (int i = 0; same && i < rows.Count; i++)
                {
                    same = rows[i].Item == view.Rows[i].Item && rows[i].GroupText == view.Rows[i].GroupText;
                }
                view.Rows = rows;
                view.Handles = handles;
                if (same)
                {
                    Invalidate();
                }
                else
                {
                    int first = FirstDisplayedScrollingRowIndex;
                    Rows.Clear();
                    if (rows.Count > 0)
                    {
                        Rows.Add(rows.Count);
                    }
                    ClearSelection();
                    for (int i = 0; i < rows.Count; i++)
                    {
                        if (rows[i].Item != null && selectedItems.Contains(rows[i].Item))
                        {
                            Rows[i].Selected = true;
                        }
                    }
                    if (first >= 0 && first < Rows.Count)
                    {
                        FirstDisplayedScrollingRowIndex = first;
                    }
                }
            }
            finally
            {
                rebuilding = false;
            }
            CheckSelection();
        }

        private void CheckSelection()
        {
            GridView view = mainView as GridView;
            if (view == null)
            {
                return;
            }
            List<object> items = new List<object>();
            foreach (int index in SelectedRowIndexes())
            {
                if (index < view.Rows.Count && view.Rows[index].Item != null)
                {
                    items.Add(view.Rows[index].Item);
                }
            }
            bool same = items.Count == selectedItems.Count;
            foreach (object item in items)
            {
                same = same && selectedItems.Contains(item);
            }
            selectedItems = items;
            if (!same)
            {
                view.RaiseSelectionChanged();
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!rebuilding)
            {
                CheckSelection();
            }
        }

        // A right press on a selected row keeps the selection, as in the grid this stands in for;
        // the context menu still opens.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                int row = HitTest(e.X, e.Y).RowIndex;
                if (row >= 0 && Rows[row].Selected)
                {
                    return;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            GridView view = mainView as GridView;
            if (e.Handled || view == null || e.RowIndex < 0 || e.RowIndex >= view.Rows.Count
                || e.ColumnIndex < 0 || e.ColumnIndex >= view.Shown.Count)
            {
                return;
            }
            e.Handled = true;
            RowInfo row = view.Rows[e.RowIndex];
            Graphics g = e.Graphics;
            Rectangle r = e.CellBounds;
            bool selected = row.Item != null && (e.State & DataGridViewElementStates.Selected) != 0;
            Color back = row.Item == null ? SystemColors.Control
                : selected ? DefaultCellStyle.SelectionBackColor : DefaultCellStyle.BackColor;
            Color fore = selected ? DefaultCellStyle.SelectionForeColor : DefaultCellStyle.ForeColor;
            using (SolidBrush brush = new SolidBrush(back))
            {
                g.FillRectangle(brush, r);
            }
            using (Pen pen = new Pen(GridColor))
            {
                g.DrawLine(pen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                if (view.OptionsView.ShowVertLines && row.Item != null)
                {
                    g.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                }
            }
            if (row.Item == null)
            {
                return;   // the group text is drawn across the whole row in OnRowPostPaint
            }
            GridColumn column = view.Shown[e.ColumnIndex];
            object value = GridView.GetValue(row.Item, column);
            RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(column, row.Handle, Convert.ToString(value));
            view.RaiseCustomDrawCell(args);
            Rectangle inner = new Rectangle(r.X + 2, r.Y + 2, r.Width - 5, r.Height - 5);
            RepositoryItemProgressBar bar = column.ColumnEdit as RepositoryItemProgressBar;
            RepositoryItemImageComboBox combo = column.ColumnEdit as RepositoryItemImageComboBox;
            if (bar != null)
            {
                int percent;
                int.TryParse(Convert.ToString(value), out percent);
                // The clamp stands in for the Minimum and Maximum that the DevExpress progress bar
                // item has, 0 and 100 by default, which this stub lacks: a value of 250 fills the
                // whole bar, and text that does not parse, such as "abc", gives 0.
                percent = Math.Max(0, Math.Min(100, percent));
                g.FillRectangle(Brushes.White, inner);
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(110, 170, 235)))
                {
                    g.FillRectangle(brush, inner.X, inner.Y, inner.Width * percent / 100, inner.Height);
                }
                g.DrawRectangle(Pens.Gray, inner);
                if (bar.ShowTitle)
                {
                    TextRenderer.DrawText(g, args.DisplayText, Font, inner, Color.Black, CellText | TextFormatFlags.HorizontalCenter);
                }
            }
            else if (combo != null)
            {
                // Only the matching item's image is drawn, centred in the cell, while the
                // DevExpress image combo box also shows the item's description beside the image.
                ImageComboBoxItem item = combo.Items.Find(i => Equals(i.Value, value));
                ImageList images = combo.SmallImages;
                if (item != null && images != null && item.ImageIndex >= 0 && item.ImageIndex < images.Images.Count)
                {
                    Size size = images.ImageSize;
                    g.DrawImage(images.Images[item.ImageIndex], r.X + (r.Width - size.Width) / 2, r.Y + (r.Height - size.Height) / 2, size.Width, size.Height);
                }
            }
            else
            {
                TextRenderer.DrawText(g, args.DisplayText, Font, inner, fore, CellText | TextFormatFlags.Left);
            }
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            GridView view = mainView as GridView;
            if (view != null && e.RowIndex >= 0 && e.RowIndex < view.Rows.Count && view.Rows[e.RowIndex].Item == null)
            {
                Rectangle r = e.RowBounds;
                r.Inflate(-4, 0);
                using (Font bold = new Font(Font, FontStyle.Bold))
                {
                    TextRenderer.DrawText(e.Graphics, view.Rows[e.RowIndex].GroupText, bold, r, ForeColor, CellText | TextFormatFlags.Left);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && dataSource is IBindingList)
            {
                ((IBindingList)dataSource).ListChanged -= OnListChanged;
            }
            base.Dispose(disposing);
        }
    }
}
