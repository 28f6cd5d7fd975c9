/*
 * Builds the download station's docking layout. One SandDock manager places four dock containers
 * that hold seven DeckWorkspaces: player, folder, material list, download list, catalog, material
 * detail and operation history. The constructor runs the designer setup, swaps the renderer and
 * renames the workspaces. Injection supplies the presenter, which gets a back-reference to this
 * view and is told in OnLoad that the view is ready.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TD.SandDock;
using TD.SandDock.Rendering;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.ObjectBuilder;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI;
using SandDockThemeLib;
using MamClient2.Infrastructure.Interface;
using DevExpress.XtraEditors;

namespace MamClient2.DownloadStation
{
    #region View

    [SmartPart]
    public class LayoutView : XtraUserControl, ILayoutView, IStationView
    {
        #region designTime variables

        /// <summary>
        /// Set only through the Presenter setter. OnLoad uses it without a null check, so injection
        /// must finish before the control loads.
        /// </summary>
        private LayoutViewPresenter _presenter;
        private System.ComponentModel.IContainer components;
        private DeckWorkspace _workspacePlayer;
        private DeckWorkspace _workspaceFolder;
        private DeckWorkspace _workspaceMaterial;
        private DeckWorkspace _workspaceDownload;
        private DeckWorkspace _workspaceCatalog;

        private TD.SandDock.SandDockManager sandDockManager1;
        private TD.SandDock.DockableWindow dockableWindow1;
        private TD.SandDock.DockableWindow dockableWindow3;
        private TD.SandDock.DockableWindow dockableWindow4;
        private TD.SandDock.DockableWindow dockableWindow6;
        private TD.SandDock.DockableWindow dockableWindow5;
        private TD.SandDock.DockContainer dockContainer6;
        private TD.SandDock.DockableWindow dockableWindow7;
        private DeckWorkspace _workspaceMatDetail;
        private TD.SandDock.DockContainer dockContainer3;
        private TD.SandDock.DockContainer dockContainer2;
        private TD.SandDock.DockContainer dockContainer1;
        private TD.SandDock.DockableWindow dockableWindow2;
        private DeckWorkspace workspaceOpHistory;
        #endregion
        #region protected overrides


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The view owns its presenter, so disposing the view also disposes the presenter.
                if (_presenter != null) _presenter.Dispose();
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            TD.SandDock.DockingRules dockingRules12 = new TD.SandDock.DockingRules();
            TD.SandDock.DockingRules dockingRules13 = new TD.SandDock.DockingRules();
            TD.SandDock.DockingRules dockingRules14 = new TD.SandDock.DockingRules();
            TD.SandDock.DockingRules dockingRules15 = new TD.SandDock.DockingRules();
            TD.SandDock.DockingRules dockingRules16 = new TD.SandDock.DockingRules();
            TD.SandDock.DockingRules dockingRules17 = new TD.SandDock.DockingRules();
            TD.SandDock.DockingRules dockingRules18 = new TD.SandDock.DockingRules();
            this._workspacePlayer = new Microsoft.Practices.CompositeUI.WinForms.DeckWorkspace();
            this._workspaceFolder = new Microsoft.Practices.CompositeUI.WinForms.DeckWorkspace();
            this._workspaceMaterial = new Microsoft.Practices.CompositeUI.WinForms.DeckWorkspace();
            this._workspaceDownload = new Microsoft.Practices.CompositeUI.WinForms.DeckWorkspace();
            this._workspaceCatalog = new Microsoft.Practices.CompositeUI.WinForms.DeckWorkspace();
            this.sandDockManager1 = new TD.SandDock.SandDockManager();
            this.dockableWindow1 = new TD.SandDock.DockableWindow();
            this.dockableWindow4 = new TD.SandDock.DockableWindow();
            this.dockableWindow3 = new TD.SandDock.DockableWindow();
            this.dockableWindow6 = new TD.SandDock.DockableWindow();
            this.dockableWindow5 = new TD.SandDock.DockableWindow();
            this.dockContainer6 = new TD.SandDock.DockContainer();
            this.dockableWindow7 = new TD.SandDock.DockableWindow();
            this._workspaceMatDetail = new Microsoft.Practices.CompositeUI.WinForms.DeckWorkspace();
            this.dockableWindow2 = new TD.SandDock.DockableWindow();
            this.dockContainer3 = new TD.SandDock.DockContainer();
            this.dockContainer1 = new TD.SandDock.DockContainer();
            this.dockContainer2 = new TD.SandDock.DockContainer();
            this.workspaceOpHistory = new Microsoft.Practices.CompositeUI.WinForms.DeckWorkspace();
            this.dockableWindow1.SuspendLayout();
            this.dockableWindow4.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.dockableWindow6.SuspendLayout();
            this.dockableWindow5.SuspendLayout();
            this.dockContainer6.SuspendLayout();
            this.dockableWindow7.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockContainer3.SuspendLayout();
            this.dockContainer1.SuspendLayout();
            this.dockContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _workspacePlayer
            // 
            this._workspacePlayer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._workspacePlayer.Location = new System.Drawing.Point(0, 0);
            this._workspacePlayer.Name = "_workspacePlayer";
            this._workspacePlayer.Size = new System.Drawing.Size(401, 251);
            this._workspacePlayer.TabIndex = 1;
            this._workspacePlayer.Text = "deckWorkspace2";
            // 
            // _workspaceFolder
            // 
            this._workspaceFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this._workspaceFolder.Location = new System.Drawing.Point(0, 0);
            this._workspaceFolder.Name = "_workspaceFolder";
            this._workspaceFolder.Size = new System.Drawing.Size(185, 226);
            this._workspaceFolder.TabIndex = 1;
            this._workspaceFolder.Text = "deckWorkspace3";
            // 
            // _workspaceMaterial
            // 
            this._workspaceMaterial.Dock = System.Windows.Forms.DockStyle.Fill;
            this._workspaceMaterial.Location = new System.Drawing.Point(0, 0);
            this._workspaceMaterial.Name = "_workspaceMaterial";
            this._workspaceMaterial.Size = new System.Drawing.Size(206, 226);
            this._workspaceMaterial.TabIndex = 1;
            this._workspaceMaterial.Text = "deckWorkspace4";
            // 
            // _workspaceDownload
            // 
            this._workspaceDownload.Dock = System.Windows.Forms.DockStyle.Fill;
            this._workspaceDownload.Location = new System.Drawing.Point(0, 0);
            this._workspaceDownload.Name = "_workspaceDownload";
            this._workspaceDownload.Size = new System.Drawing.Size(395, 276);
            this._workspaceDownload.TabIndex = 3;
            this._workspaceDownload.Text = "DownloadPartWorkspace";
            // 
            // _workspaceCatalog
            // 
            this._workspaceCatalog.Dock = System.Windows.Forms.DockStyle.Fill;
            this._workspaceCatalog.Location = new System.Drawing.Point(0, 0);
            this._workspaceCatalog.Name = "_workspaceCatalog";
            this._workspaceCatalog.Size = new System.Drawing.Size(396, 326);
            this._workspaceCatalog.TabIndex = 3;
            this._workspaceCatalog.Text = "deckWorkspace5";
            // 
            // sandDockManager1
            // 
            this.sandDockManager1.DockSystemContainer = this;
            this.sandDockManager1.EnableTabbedDocuments = false;
            this.sandDockManager1.MaximumDockContainerSize = 1500;
            this.sandDockManager1.OwnerForm = null;
            this.sandDockManager1.Renderer = new TD.SandDock.Rendering.Office2007Renderer();
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this._workspacePlayer);
            dockingRules12.AllowDockBottom = true;
            dockingRules12.AllowDockLeft = true;
            dockingRules12.AllowDockRight = true;
            dockingRules12.AllowDockTop = true;
            dockingRules12.AllowFloat = false;
            dockingRules12.AllowTab = true;
            this.dockableWindow1.DockingRules = dockingRules12;
            this.dockableWindow1.Guid = new System.Guid("943f7c37-e6fd-4b71-8e86-bf1d13bdafbc");
            this.dockableWindow1.Location = new System.Drawing.Point(0, 22);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.ShowOptions = false;
            this.dockableWindow1.Size = new System.Drawing.Size(401, 251);
            this.dockableWindow1.TabIndex = 0;
            this.dockableWindow1.Text = global::MamClient2.DownloadStation.Properties.Resources.Player;
            // 
            // dockableWindow4
            // 
            this.dockableWindow4.Controls.Add(this._workspaceCatalog);
            dockingRules13.AllowDockBottom = true;
            dockingRules13.AllowDockLeft = true;
            dockingRules13.AllowDockRight = true;
            dockingRules13.AllowDockTop = true;
            dockingRules13.AllowFloat = false;
            dockingRules13.AllowTab = true;
            this.dockableWindow4.DockingRules = dockingRules13;
            this.dockableWindow4.Guid = new System.Guid("3e339d18-1eff-475c-b548-6974884fc995");
            this.dockableWindow4.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow4.Name = "dockableWindow4";
            this.dockableWindow4.ShowOptions = false;
            this.dockableWindow4.Size = new System.Drawing.Size(396, 326);
            this.dockableWindow4.TabIndex = 3;
            this.dockableWindow4.Text = global::MamClient2.DownloadStation.Properties.Resources.Catalog;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Controls.Add(this._workspaceFolder);
            dockingRules14.AllowDockBottom = true;
            dockingRules14.AllowDockLeft = true;
            dockingRules14.AllowDockRight = true;
            dockingRules14.AllowDockTop = true;
            dockingRules14.AllowFloat = false;
            dockingRules14.AllowTab = true;
            this.dockableWindow3.DockingRules = dockingRules14;
            this.dockableWindow3.Guid = new System.Guid("4c3bcd08-6c0d-4b05-a67f-7ae8227a203d");
            this.dockableWindow3.Location = new System.Drawing.Point(0, 22);
            this.dockableWindow3.Name = "dockableWindow3";
            this.dockableWindow3.ShowOptions = false;
            this.dockableWindow3.Size = new System.Drawing.Size(185, 226);
            this.dockableWindow3.TabIndex = 2;
            this.dockableWindow3.Text = "分类";
            // 
            // dockableWindow6
            // 
            this.dockableWindow6.Controls.Add(this._workspaceDownload);
            dockingRules15.AllowDockBottom = true;
            dockingRules15.AllowDockLeft = true;
            dockingRules15.AllowDockRight = true;
            dockingRules15.AllowDockTop = true;
            dockingRules15.AllowFloat = false;
            dockingRules15.AllowTab = true;
            this.dockableWindow6.DockingRules = dockingRules15;
            this.dockableWindow6.Guid = new System.Guid("926ba353-48b7-450f-88f6-f91b34a1c6cc");
            this.dockableWindow6.Location = new System.Drawing.Point(0, 26);
            this.dockableWindow6.Name = "dockableWindow6";
            this.dockableWindow6.ShowOptions = false;
            this.dockableWindow6.Size = new System.Drawing.Size(395, 276);
            this.dockableWindow6.TabIndex = 5;
            this.dockableWindow6.Text = global::MamClient2.DownloadStation.Properties.Resources.DownloadItemList;
            // 
            // dockableWindow5
            // 
            this.dockableWindow5.Controls.Add(this._workspaceMaterial);
            dockingRules16.AllowDockBottom = true;
            dockingRules16.AllowDockLeft = true;
            dockingRules16.AllowDockRight = true;
            dockingRules16.AllowDockTop = true;
            dockingRules16.AllowFloat = false;
            dockingRules16.AllowTab = true;
            this.dockableWindow5.DockingRules = dockingRules16;
            this.dockableWindow5.Guid = new System.Guid("3dbba476-9d24-439d-bddb-3ff88caad81a");
            this.dockableWindow5.Location = new System.Drawing.Point(0, 22);
            this.dockableWindow5.Name = "dockableWindow5";
            this.dockableWindow5.ShowOptions = false;
            this.dockableWindow5.Size = new System.Drawing.Size(206, 226);
            this.dockableWindow5.TabIndex = 4;
            this.dockableWindow5.Text = global::MamClient2.DownloadStation.Properties.Resources.MatList;
            // 
            // dockContainer6
            // 
            this.dockContainer6.ContentSize = 401;
            this.dockContainer6.Controls.Add(this.dockableWindow1);
            this.dockContainer6.Controls.Add(this.dockableWindow2);
            this.dockContainer6.Controls.Add(this.dockableWindow7);
            this.dockContainer6.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockContainer6.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 400F), System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                        this.dockableWindow1}, this.dockableWindow1),
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                        this.dockableWindow7,
                        this.dockableWindow2}, this.dockableWindow2)});
            this.dockContainer6.Location = new System.Drawing.Point(0, 0);
            this.dockContainer6.Manager = this.sandDockManager1;
            this.dockContainer6.Name = "dockContainer6";
            this.dockContainer6.Size = new System.Drawing.Size(405, 600);
            this.dockContainer6.TabIndex = 10;
            // 
            // dockableWindow7
            // 
            this.dockableWindow7.Controls.Add(this._workspaceMatDetail);
            dockingRules17.AllowDockBottom = true;
            dockingRules17.AllowDockLeft = true;
            dockingRules17.AllowDockRight = true;
            dockingRules17.AllowDockTop = true;
            dockingRules17.AllowFloat = false;
            dockingRules17.AllowTab = true;
            this.dockableWindow7.DockingRules = dockingRules17;
            this.dockableWindow7.Guid = new System.Guid("db26414f-603a-4174-b71b-1ad30254bfda");
            this.dockableWindow7.Location = new System.Drawing.Point(0, 324);
            this.dockableWindow7.Name = "dockableWindow7";
            this.dockableWindow7.ShowOptions = false;
            this.dockableWindow7.Size = new System.Drawing.Size(401, 251);
            this.dockableWindow7.TabIndex = 0;
            this.dockableWindow7.Text = global::MamClient2.DownloadStation.Properties.Resources.MatInfo;
            // 
            // _workspaceMatDetail
            // 
            this._workspaceMatDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this._workspaceMatDetail.Location = new System.Drawing.Point(0, 0);
            this._workspaceMatDetail.Name = "_workspaceMatDetail";
            this._workspaceMatDetail.Size = new System.Drawing.Size(401, 251);
            this._workspaceMatDetail.TabIndex = 0;
            this._workspaceMatDetail.Text = "deckWorkspace1";
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this.workspaceOpHistory);
            dockingRules18.AllowDockBottom = true;
            dockingRules18.AllowDockLeft = true;
            dockingRules18.AllowDockRight = true;
            dockingRules18.AllowDockTop = true;
            dockingRules18.AllowFloat = false;
            dockingRules18.AllowTab = true;
            this.dockableWindow2.DockingRules = dockingRules18;
            this.dockableWindow2.Guid = new System.Guid("07d6527c-2c46-40bc-8231-e95f63f2870c");
            this.dockableWindow2.Location = new System.Drawing.Point(0, 324);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.ShowOptions = false;
            this.dockableWindow2.Size = new System.Drawing.Size(401, 251);
            this.dockableWindow2.TabIndex = 0;
            this.dockableWindow2.Text = global::MamClient2.DownloadStation.Properties.Resources.OperationLog;
            // 
            // dockContainer3
            // 
            this.dockContainer3.ContentSize = 223;
            this.dockContainer3.Controls.Add(this.dockableWindow5);
            this.dockContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockContainer3.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 400F), System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                        this.dockableWindow5}, this.dockableWindow5)});
            this.dockContainer3.Location = new System.Drawing.Point(594, 0);
            this.dockContainer3.Manager = this.sandDockManager1;
            this.dockContainer3.Name = "dockContainer3";
            this.dockContainer3.Size = new System.Drawing.Size(206, 273);
            this.dockContainer3.TabIndex = 12;
            // 
            // dockContainer1
            // 
            this.dockContainer1.ContentSize = 323;
            this.dockContainer1.Controls.Add(this.dockableWindow4);
            this.dockContainer1.Controls.Add(this.dockableWindow6);
            this.dockContainer1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockContainer1.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 400F), System.Windows.Forms.Orientation.Vertical, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                        this.dockableWindow4,
                        this.dockableWindow6}, this.dockableWindow6)});
            this.dockContainer1.Location = new System.Drawing.Point(405, 273);
            this.dockContainer1.Manager = this.sandDockManager1;
            this.dockContainer1.Name = "dockContainer1";
            this.dockContainer1.Size = new System.Drawing.Size(395, 327);
            this.dockContainer1.TabIndex = 14;
            // 
            // dockContainer2
            // 
            this.dockContainer2.ContentSize = 185;
            this.dockContainer2.Controls.Add(this.dockableWindow3);
            this.dockContainer2.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockContainer2.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 400F), System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                        this.dockableWindow3}, this.dockableWindow3)});
            this.dockContainer2.Location = new System.Drawing.Point(405, 0);
            this.dockContainer2.Manager = this.sandDockManager1;
            this.dockContainer2.Name = "dockContainer2";
            this.dockContainer2.Size = new System.Drawing.Size(189, 273);
            this.dockContainer2.TabIndex = 15;
            // 
            // workspaceOpHistory
            // 
            this.workspaceOpHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workspaceOpHistory.Location = new System.Drawing.Point(0, 0);
            this.workspaceOpHistory.Name = "workspaceOpHistory";
            this.workspaceOpHistory.Size = new System.Drawing.Size(401, 251);
            this.workspaceOpHistory.TabIndex = 0;
            this.workspaceOpHistory.Text = "deckWorkspace1";
            // 
            // LayoutView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dockContainer3);
            this.Controls.Add(this.dockContainer2);
            this.Controls.Add(this.dockContainer1);
            this.Controls.Add(this.dockContainer6);
            this.Name = "LayoutView";
            this.Size = new System.Drawing.Size(800, 600);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow4.ResumeLayout(false);
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow6.ResumeLayout(false);
            this.dockableWindow5.ResumeLayout(false);
            this.dockContainer6.ResumeLayout(false);
            this.dockableWindow7.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockContainer3.ResumeLayout(false);
            this.dockContainer1.ResumeLayout(false);
            this.dockContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #region ILayoutView interface


        [CreateNew]
        public LayoutViewPresenter Presenter
        {
            set
            {
                _presenter = value;
                // Gives the presenter its view at the moment of injection, so it can reach the
                // workspaces and SandDockMgr.
                _presenter.View = this;
            }
        }
        /// <summary>
        /// Exposes the dock manager so callers outside the view can work with its dock windows.
        /// </summary>
        public TD.SandDock.SandDockManager SandDockMgr
        {
            get { return sandDockManager1; }
        }

        #endregion
        #region constructor


        public LayoutView()

        {
            InitializeComponent();

            // Must run after InitializeComponent, which sets an Office2007Renderer that this line
            // replaces.
            sandDockManager1.Renderer = new EdiusStyleRenderer();

            // These names replace the designer names. Code that finds the workspaces by name
            // depends on these exact strings.
            _workspaceFolder.Name = "FolderPartWorkspace";
            _workspaceMaterial.Name = "MaterialListPartWorkspace";
            _workspacePlayer.Name = "PlayerPartWorkpace";
            _workspaceDownload.Name = "DownloadPartWorspace";
            _workspaceCatalog.Name = "CataloguePartWorkspace";
            _workspaceMatDetail.Name = "MaterialDetailPartWorkspace";
            this.workspaceOpHistory.Name = "CataAuditHistoryPartWorkspace";


        }
        #endregion
        #region override

        /// <summary>
        /// 当显示视图控件的时候，通知Presenter。这对于Presenter对应的Controller装载Modules和Parts是十分必须的。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad, so the presenter can load its modules and parts before any
            // Load event handlers run.
            this._presenter.OnViewReady();
            base.OnLoad(e);
        }
        #endregion
    }
    #endregion

}
