/*
 * Hosts a grid of download items bound through one BindingSource, with buttons and a context menu
 * wired to named commands of the presenter's work item. The presenter is injected through the
 * Presenter setter, which links it back to this view so it can call AddItem, UpdateItem and the
 * other methods. It must be set before the control loads, because OnLoad and the event handlers
 * use it without null checks. A 10-second timer only invalidates a label, and the label's Paint
 * handler asks the presenter to refresh. The shell-closing event disables the timer, which stops
 * that cycle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using MamClient2.DownloadStation.Properties;
using MamClient2.Infrastructure.Interface.Constants;

namespace MamClient2.DownloadStation {
	[SmartPart]
	public class DownloadListView : XtraUserControl, IDownloadListView {
		private DownloadListViewPresenter _presenter;

		/// <summary>
		/// The builder creates a fresh presenter here, and the setter runs after the constructor,
		/// so presenter-dependent wiring cannot happen in the constructor.
		/// </summary>
		[CreateNew]
		public DownloadListViewPresenter Presenter {
			set {
				_presenter = value;
				_presenter.View = this;
			}
		}

		public DownloadListView() {
			InitializeComponent();
		}

		/// <summary>
		/// Command invokers are attached here because the presenter, and with it the work item,
		/// only exists after injection.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			_presenter.WorkItem.Commands["EnableAllDownloadItem"].AddInvoker(btnStart, "Click");
			_presenter.WorkItem.Commands["DisableAllDownloadItem"].AddInvoker(btnStop, "Click");
			_presenter.WorkItem.Commands["RefreshDownloadItemList"].AddInvoker(btnRefresh, "Click");

			_presenter.WorkItem.Commands["EnableAllDownloadItem"].AddInvoker(allStartMenuItem, "Click");
			_presenter.WorkItem.Commands["DisableAllDownloadItem"].AddInvoker(allStopMenuItem, "Click");
			_presenter.WorkItem.Commands["EnableDownloadItem"].AddInvoker(startMenuItem, "Click");
			_presenter.WorkItem.Commands["DisableDownloadItem"].AddInvoker(stopMenuItem, "Click");
			_presenter.WorkItem.Commands["RemoveDownloadItem"].AddInvoker(removeDownloadItemMenuItem, "Click");
			_presenter.WorkItem.Commands["DeleteDownloadItem"].AddInvoker(deleteToolStripMenuItem, "Click");
			_presenter.WorkItem.Commands["SetDefaultDownloadLocalFolder"].AddInvoker(setLocalFolderMenuItem, "Click");
			_presenter.WorkItem.Commands["OpenDownloadItemLocalFolder"].AddInvoker(openFolderMenuItem, "Click");
			_presenter.WorkItem.Commands["AddDownloadItemToEdiusBin"].AddInvoker(addToEdiusBinToolStripMenuItem, "Click");

			_presenter.OnViewReady();

			// A bitwise test on the running flags: any set NoMamServerConnect bit hides the share
			// and encode-format columns and the delete-with-share menu item.
			if ((_presenter.RunningParams & SupplyDownloadItemRunningFlags.NoMamServerConnect) != 0) {
				colShareToOther.Visible = false;
				colEncodeFormat.Visible = false;
				deleteToolStripMenuItem.Visible = false;
			}

			base.OnLoad(e);
			// 10000 ms gives one refresh cycle every 10 seconds; enabling the timer only here
			// keeps refreshes from starting before the view is ready.
			timer1.Interval = 10000;
			timer1.Enabled = true;
		}

		public void AddItem(ClientDownloadItem item) {
			downloadItemBindSrc.Add(item);
		}

		/// <summary>
		/// Linear scan in bound-list order; returns the first item with a matching Id, or null when
		/// none matches.
		/// </summary>
		public ClientDownloadItem GetById(int itemId) {
			foreach (ClientDownloadItem item in downloadItemBindSrc.List) {
				if(item.Id == itemId) {
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Callers may be on a worker thread, so the update is queued to the UI thread with
		/// BeginInvoke, which does not wait. ResetItem makes the grid re-read that row. The loop
		/// does not stop at a match, so every item with that Id is refreshed.
		/// </summary>
		public void UpdateItem(int itemId) {
			MethodInvoker updateItem = delegate() {
					foreach(ClientDownloadItem item in downloadItemBindSrc.List) {
					if (item.Id == itemId) {
						downloadItemBindSrc.ResetItem(downloadItemBindSrc.IndexOf(item));
					}
				}
				};
			if (this.InvokeRequired) {
				this.BeginInvoke(updateItem);
			}
			else {
				updateItem();
			}
		}

		/// <summary>
		/// Only the first match is removed, and returning at once keeps the loop from continuing
		/// over a list it has just changed.
		/// </summary>
		public void RemoveItem(int itemId) {
			foreach (ClientDownloadItem item in downloadItemBindSrc.List) {
				if(item.Id == itemId ) {
					downloadItemBindSrc.Remove(item);
					return;
				}
			}
		}

		/// <summary>
		/// Uses bound-list order, not the grouped display order, and returns null when no item can
		/// be downloaded.
		/// </summary>
		public ClientDownloadItem GetNextWaitingDownloadItem() {
			foreach (ClientDownloadItem item in downloadItemBindSrc.List) {
				if (item.CanBeDownload) {
					return item;
				}
			}

			return null;
		}

		public List<ClientDownloadItem> SelectedDownloadItems {
			get {
				List<ClientDownloadItem> result = new List<ClientDownloadItem>();
				// Grid row handles follow the grouped, sorted display order, so each is mapped
				// back to its data source index before reading the bound list; a selected group
				// row maps to no index and holds no item.
				foreach(int rowHandle in gridView1.GetSelectedRows()) {
					int idx = gridView1.GetDataSourceRowIndex(rowHandle);
					if (idx < 0) {
						continue;
					}
					result.Add(downloadItemBindSrc.List[idx] as ClientDownloadItem);
				}

				return result;
			}
		}

		/// <summary>
		/// A new list is returned, so callers can change it without touching the binding source;
		/// the items themselves are shared.
		/// </summary>
		public List<ClientDownloadItem> AllItems {
			get {
				List<ClientDownloadItem> result = new List<ClientDownloadItem>();
				foreach (ClientDownloadItem item in downloadItemBindSrc.List) {
					result.Add(item);
				}

				return result;
			}
		}

		/// <summary>
		/// Replaces the progress bar's title with the item's own text, mapping the row handle to a
		/// data index as in SelectedDownloadItems.
		/// </summary>
		private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e) {
			if (e.Column == colPercent) {
				int idx = gridView1.GetDataSourceRowIndex(e.RowHandle);
				ClientDownloadItem item = downloadItemBindSrc.List[idx] as ClientDownloadItem;
				e.DisplayText = item.PercentText;
			}
		}

		private void gridView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e) {
			_presenter.SelectItemsChanged();
		}

		/// <summary>
		/// Refresh runs only while the timer is enabled and no mouse button is held, so it pauses
		/// during clicks and drags. Any repaint of the label can also trigger it.
		/// </summary>
		private void labelControl1_Paint(object sender, PaintEventArgs e) {
			if(timer1.Enabled && Control.MouseButtons == MouseButtons.None) {
				_presenter.RefreshTimerTick();
			}
		}

		private void timer1_Tick(object sender, EventArgs e) {
			labelControl1.Invalidate();
		}

		/// <summary>
		/// Runs on the publisher's thread. Disabling the timer stops the ticks and also closes the
		/// Paint gate.
		/// </summary>
		[EventSubscription("MamShellClosing", ThreadOption.Publisher)]
		public void OnShellForceClosing(object sender, EventArgs eventArgs) {
			timer1.Enabled = false;
		}

		/// <summary>
		/// The presenter is disposed with the view; components owns the image list, context menu,
		/// binding source and timer.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(_presenter != null) {
					_presenter.Dispose();
				}
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private IContainer components;
		private PanelControl panelControl1;
		private SimpleButton btnStop;
		private SimpleButton btnStart;
		private GridControl gridControl1;
		private GridView gridView1;
		private SimpleButton btnRefresh;
		/// <summary>
		/// The only store of displayed items; every lookup above scans it.
		/// </summary>
		private BindingSource downloadItemBindSrc;
		private GridColumn colMatId;
		private GridColumn colMatName;
		private GridColumn colErrMsg;
		private GridColumn colPercent;
		private GridColumn colLocalFile;
		private GridColumn colEncodeFormat;
		private GridColumn colShareToOther;
		private RepositoryItemProgressBar repositoryItemProgressBar1;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem allStartMenuItem;
		private ToolStripMenuItem allStopMenuItem;
		private ToolStripMenuItem startMenuItem;
		private ToolStripMenuItem stopMenuItem;
		private ToolStripMenuItem openFolderMenuItem;
		private ToolStripMenuItem setLocalFolderMenuItem;
		private ToolStripMenuItem removeDownloadItemMenuItem;
		private ToolStripMenuItem deleteToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator3;
		private ImageList imageList1;
		private GridColumn colLocalStateImageIdx;
		private RepositoryItemImageComboBox repositoryItemImageComboBox1;
		private LabelControl labelControl1;
		private Timer timer1;
		private GridColumn colDoneStateText;
		private ToolStripMenuItem addToEdiusBinToolStripMenuItem;

		/// <summary>
		/// GroupCount = 1 with an ascending sort on DoneStateText groups rows by that column, which
		/// is why row handles differ from data indices. The image combo maps LocalStateImageIdx
		/// values 0 to 4 onto the first five images.
		/// </summary>
		private void InitializeComponent() {
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DownloadListView));
			panelControl1 = new PanelControl();
			labelControl1 = new LabelControl();
			btnRefresh = new SimpleButton();
			imageList1 = new ImageList(components);
			btnStop = new SimpleButton();
			btnStart = new SimpleButton();
			gridControl1 = new GridControl();
			contextMenuStrip1 = new ContextMenuStrip(components);
			startMenuItem = new ToolStripMenuItem();
			stopMenuItem = new ToolStripMenuItem();
			toolStripSeparator3 = new ToolStripSeparator();
			setLocalFolderMenuItem = new ToolStripMenuItem();
			openFolderMenuItem = new ToolStripMenuItem();
			addToEdiusBinToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			removeDownloadItemMenuItem = new ToolStripMenuItem();
			deleteToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator2 = new ToolStripSeparator();
			allStartMenuItem = new ToolStripMenuItem();
			allStopMenuItem = new ToolStripMenuItem();
			downloadItemBindSrc = new BindingSource(components);
			gridView1 = new GridView();
			colMatId = new GridColumn();
			colMatName = new GridColumn();
			colErrMsg = new GridColumn();
			colPercent = new GridColumn();
			repositoryItemProgressBar1 = new RepositoryItemProgressBar();
			colLocalFile = new GridColumn();
			colEncodeFormat = new GridColumn();
			colShareToOther = new GridColumn();
			colLocalStateImageIdx = new GridColumn();
			repositoryItemImageComboBox1 = new RepositoryItemImageComboBox();
			colDoneStateText = new GridColumn();
			timer1 = new Timer(components);
			((ISupportInitialize)panelControl1).BeginInit();
			panelControl1.SuspendLayout();
			((ISupportInitialize)gridControl1).BeginInit();
			contextMenuStrip1.SuspendLayout();
			((ISupportInitialize)downloadItemBindSrc).BeginInit();
			((ISupportInitialize)gridView1).BeginInit();
			((ISupportInitialize)repositoryItemProgressBar1).BeginInit();
			((ISupportInitialize)repositoryItemImageComboBox1).BeginInit();
			SuspendLayout();
			// panelControl1
			panelControl1.BorderStyle = BorderStyles.NoBorder;
			panelControl1.Controls.Add(labelControl1);
			panelControl1.Controls.Add(btnRefresh);
			panelControl1.Controls.Add(btnStop);
			panelControl1.Controls.Add(btnStart);
			panelControl1.Dock = DockStyle.Top;
			panelControl1.Location = new Point(0, 0);
			panelControl1.Name = "panelControl1";
			panelControl1.Size = new Size(690, 38);
			panelControl1.TabIndex = 0;
			// labelControl1
			labelControl1.Location = new Point(259, 16);
			labelControl1.Name = "labelControl1";
			labelControl1.Size = new Size(4, 14);
			labelControl1.TabIndex = 3;
			labelControl1.Text = " ";
			labelControl1.Paint += new PaintEventHandler(labelControl1_Paint);
			// btnRefresh
			btnRefresh.ImageIndex = 5;
			btnRefresh.ImageList = imageList1;
			btnRefresh.Location = new Point(174, 9);
			btnRefresh.Name = "btnRefresh";
			btnRefresh.Size = new Size(79, 25);
			btnRefresh.TabIndex = 2;
			btnRefresh.Text = Resources.RefreshDownloadItemList;
			// imageList1
			imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			imageList1.TransparentColor = Color.Transparent;
			imageList1.Images.SetKeyName(0, "control_stop.png");
			imageList1.Images.SetKeyName(1, "control_pause.png");
			imageList1.Images.SetKeyName(2, "arrow_right.png");
			imageList1.Images.SetKeyName(3, "accept.png");
			imageList1.Images.SetKeyName(4, "cross_octagon.png");
			imageList1.Images.SetKeyName(5, "arrow_refresh.png");
			imageList1.Images.SetKeyName(6, "control_play.png");
			// btnStop
			btnStop.ImageIndex = 0;
			btnStop.ImageList = imageList1;
			btnStop.Location = new Point(93, 9);
			btnStop.Name = "btnStop";
			btnStop.Size = new Size(79, 25);
			btnStop.TabIndex = 1;
			btnStop.Text = Resources.DisableAllDownloadItem;
			// btnStart
			btnStart.ImageIndex = 6;
			btnStart.ImageList = imageList1;
			btnStart.Location = new Point(13, 9);
			btnStart.Name = "btnStart";
			btnStart.Size = new Size(79, 25);
			btnStart.TabIndex = 0;
			btnStart.Text = Resources.EnableAllDownloadItem;
			// gridControl1
			gridControl1.ContextMenuStrip = contextMenuStrip1;
			gridControl1.DataSource = downloadItemBindSrc;
			gridControl1.Dock = DockStyle.Fill;
			gridControl1.Location = new Point(0, 38);
			gridControl1.MainView = gridView1;
			gridControl1.Name = "gridControl1";
			gridControl1.RepositoryItems.AddRange(new RepositoryItem[] {
				repositoryItemProgressBar1,
				repositoryItemImageComboBox1});
			gridControl1.Size = new Size(690, 354);
			gridControl1.TabIndex = 1;
			gridControl1.ViewCollection.AddRange(new BaseView[] {
				gridView1});
			// contextMenuStrip1
			contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
				startMenuItem,
				stopMenuItem,
				toolStripSeparator3,
				setLocalFolderMenuItem,
				openFolderMenuItem,
				addToEdiusBinToolStripMenuItem,
				toolStripSeparator1,
				removeDownloadItemMenuItem,
				deleteToolStripMenuItem,
				toolStripSeparator2,
				allStartMenuItem,
				allStopMenuItem});
			contextMenuStrip1.Name = "contextMenuStrip1";
			contextMenuStrip1.Size = new Size(179, 220);
			// startMenuItem
			startMenuItem.Name = "startMenuItem";
			startMenuItem.Size = new Size(178, 22);
			startMenuItem.Text = Resources.Start;
			// stopMenuItem
			stopMenuItem.Name = "stopMenuItem";
			stopMenuItem.Size = new Size(178, 22);
			stopMenuItem.Text = Resources.Stop;
			// toolStripSeparator3
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new Size(175, 6);
			// setLocalFolderMenuItem
			setLocalFolderMenuItem.Name = "setLocalFolderMenuItem";
			setLocalFolderMenuItem.Size = new Size(178, 22);
			setLocalFolderMenuItem.Text = Resources.SetLocalStorePath;
			// openFolderMenuItem
			openFolderMenuItem.Name = "openFolderMenuItem";
			openFolderMenuItem.Size = new Size(178, 22);
			openFolderMenuItem.Text = Resources.OpenLocalPath;
			// addToEdiusBinToolStripMenuItem
			addToEdiusBinToolStripMenuItem.Name = "addToEdiusBinToolStripMenuItem";
			addToEdiusBinToolStripMenuItem.Size = new Size(178, 22);
			addToEdiusBinToolStripMenuItem.Text = Resources.AddToEdiusBin;
			// toolStripSeparator1
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(175, 6);
			// removeDownloadItemMenuItem
			removeDownloadItemMenuItem.Name = "removeDownloadItemMenuItem";
			removeDownloadItemMenuItem.Size = new Size(178, 22);
			removeDownloadItemMenuItem.Text = Resources.Delete;
			// deleteToolStripMenuItem
			deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			deleteToolStripMenuItem.Size = new Size(178, 22);
			deleteToolStripMenuItem.Text = Resources.DeleteWithShare;
			// toolStripSeparator2
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(175, 6);
			// allStartMenuItem
			allStartMenuItem.Name = "allStartMenuItem";
			allStartMenuItem.Size = new Size(178, 22);
			allStartMenuItem.Text = Resources.EnableAllDownloadItem;
			// allStopMenuItem
			allStopMenuItem.Name = "allStopMenuItem";
			allStopMenuItem.Size = new Size(178, 22);
			allStopMenuItem.Text = Resources.DisableAllDownloadItem;
			// downloadItemBindSrc
			downloadItemBindSrc.DataSource = typeof(ClientDownloadItem);
			// gridView1
			gridView1.BorderStyle = BorderStyles.NoBorder;
			gridView1.Columns.AddRange(new GridColumn[] {
				colMatId,
				colMatName,
				colErrMsg,
				colPercent,
				colLocalFile,
				colEncodeFormat,
				colShareToOther,
				colLocalStateImageIdx,
				colDoneStateText});
			gridView1.GridControl = gridControl1;
			gridView1.GroupCount = 1;
			gridView1.GroupPanelText = "拖入列标题，分组显示";
			gridView1.Name = "gridView1";
			gridView1.OptionsBehavior.AutoExpandAllGroups = true;
			gridView1.OptionsCustomization.AllowFilter = false;
			gridView1.OptionsDetail.EnableMasterViewMode = false;
			gridView1.OptionsDetail.ShowDetailTabs = false;
			gridView1.OptionsSelection.MultiSelect = true;
			gridView1.OptionsView.ShowDetailButtons = false;
			gridView1.OptionsView.ShowGroupPanel = false;
			gridView1.OptionsView.ShowIndicator = false;
			gridView1.OptionsView.ShowVertLines = false;
			gridView1.SortInfo.AddRange(new GridColumnSortInfo[] {
				new GridColumnSortInfo(colDoneStateText, DevExpress.Data.ColumnSortOrder.Ascending)});
			gridView1.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(gridView1_SelectionChanged);
			gridView1.CustomDrawCell += new RowCellCustomDrawEventHandler(gridView1_CustomDrawCell);
			// colMatId
			colMatId.Caption = Resources.MatId;
			colMatId.FieldName = "MatId";
			colMatId.Name = "colMatId";
			colMatId.OptionsColumn.AllowEdit = false;
			colMatId.OptionsColumn.AllowFocus = false;
			colMatId.OptionsColumn.ReadOnly = true;
			colMatId.Visible = true;
			colMatId.VisibleIndex = 2;
			colMatId.Width = 61;
			// colMatName
			colMatName.Caption = Resources.MatName;
			colMatName.FieldName = "MatName";
			colMatName.Name = "colMatName";
			colMatName.OptionsColumn.AllowEdit = false;
			colMatName.OptionsColumn.AllowFocus = false;
			colMatName.OptionsColumn.ReadOnly = true;
			colMatName.Visible = true;
			colMatName.VisibleIndex = 3;
			colMatName.Width = 120;
			// colErrMsg
			colErrMsg.Caption = Resources.ErrMsg;
			colErrMsg.FieldName = "ErrMsg";
			colErrMsg.Name = "colErrMsg";
			colErrMsg.OptionsColumn.AllowEdit = false;
			colErrMsg.OptionsColumn.AllowFocus = false;
			colErrMsg.OptionsColumn.ReadOnly = true;
			colErrMsg.Visible = true;
			colErrMsg.VisibleIndex = 7;
			colErrMsg.Width = 74;
			// colPercent
			colPercent.Caption = Resources.Percent;
			colPercent.ColumnEdit = repositoryItemProgressBar1;
			colPercent.FieldName = "Percent";
			colPercent.Name = "colPercent";
			colPercent.OptionsColumn.AllowEdit = false;
			colPercent.OptionsColumn.AllowFocus = false;
			colPercent.OptionsColumn.ReadOnly = true;
			colPercent.Visible = true;
			colPercent.VisibleIndex = 1;
			colPercent.Width = 88;
			// repositoryItemProgressBar1
			repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
			repositoryItemProgressBar1.ShowTitle = true;
			// colLocalFile
			colLocalFile.Caption = Resources.LocalPath;
			colLocalFile.FieldName = "LocalFile";
			colLocalFile.Name = "colLocalFile";
			colLocalFile.OptionsColumn.AllowEdit = false;
			colLocalFile.OptionsColumn.AllowFocus = false;
			colLocalFile.OptionsColumn.ReadOnly = true;
			colLocalFile.Visible = true;
			colLocalFile.VisibleIndex = 4;
			colLocalFile.Width = 210;
			// colEncodeFormat
			colEncodeFormat.Caption = Resources.EncodeFormat;
			colEncodeFormat.FieldName = "EncodeFormat";
			colEncodeFormat.Name = "colEncodeFormat";
			colEncodeFormat.OptionsColumn.AllowEdit = false;
			colEncodeFormat.OptionsColumn.AllowFocus = false;
			colEncodeFormat.OptionsColumn.ReadOnly = true;
			colEncodeFormat.Visible = true;
			colEncodeFormat.VisibleIndex = 5;
			colEncodeFormat.Width = 63;
			// colShareToOther
			colShareToOther.Caption = Resources.Share;
			colShareToOther.FieldName = "ShareToOther";
			colShareToOther.Name = "colShareToOther";
			colShareToOther.OptionsColumn.AllowEdit = false;
			colShareToOther.OptionsColumn.AllowFocus = false;
			colShareToOther.OptionsColumn.ReadOnly = true;
			colShareToOther.Visible = true;
			colShareToOther.VisibleIndex = 6;
			colShareToOther.Width = 35;
			// colLocalStateImageIdx
			colLocalStateImageIdx.Caption = Resources.State;
			colLocalStateImageIdx.ColumnEdit = repositoryItemImageComboBox1;
			colLocalStateImageIdx.FieldName = "LocalStateImageIdx";
			colLocalStateImageIdx.Name = "colLocalStateImageIdx";
			colLocalStateImageIdx.OptionsColumn.AllowEdit = false;
			colLocalStateImageIdx.OptionsColumn.AllowFocus = false;
			colLocalStateImageIdx.OptionsColumn.ReadOnly = true;
			colLocalStateImageIdx.Visible = true;
			colLocalStateImageIdx.VisibleIndex = 0;
			colLocalStateImageIdx.Width = 39;
			// repositoryItemImageComboBox1
			repositoryItemImageComboBox1.AutoHeight = false;
			repositoryItemImageComboBox1.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			repositoryItemImageComboBox1.Items.AddRange(new ImageComboBoxItem[] {
				new ImageComboBoxItem("", 0, 0),
				new ImageComboBoxItem("", 1, 1),
				new ImageComboBoxItem("", 2, 2),
				new ImageComboBoxItem("", 3, 3),
				new ImageComboBoxItem("", 4, 4)});
			repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
			repositoryItemImageComboBox1.ReadOnly = true;
			repositoryItemImageComboBox1.SmallImages = imageList1;
			// colDoneStateText
			colDoneStateText.Caption = Resources.State;
			colDoneStateText.FieldName = "DoneStateText";
			colDoneStateText.Name = "colDoneStateText";
			colDoneStateText.Visible = true;
			colDoneStateText.VisibleIndex = 8;
			// timer1
			timer1.Interval = 10000;
			timer1.Tick += new EventHandler(timer1_Tick);
			// DownloadListView
			AutoScaleDimensions = new SizeF(6F, 12F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(gridControl1);
			Controls.Add(panelControl1);
			Name = "DownloadListView";
			Size = new Size(690, 392);
			((ISupportInitialize)panelControl1).EndInit();
			panelControl1.ResumeLayout(false);
			panelControl1.PerformLayout();
			((ISupportInitialize)gridControl1).EndInit();
			contextMenuStrip1.ResumeLayout(false);
			((ISupportInitialize)downloadItemBindSrc).EndInit();
			((ISupportInitialize)gridView1).EndInit();
			((ISupportInitialize)repositoryItemProgressBar1).EndInit();
			((ISupportInitialize)repositoryItemImageComboBox1).EndInit();
			ResumeLayout(false);
		}
	}

	namespace Constants {
		/// <summary>
		/// Adds nothing, so the same site names are reachable under this module's namespace.
		/// </summary>
		public class UIExtensionSiteNames : Infrastructure.Interface.Constants.UIExtensionSiteNames {
		}
	}
}
