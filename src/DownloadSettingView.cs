/*
 * Lays out the download settings dialog as a passive view. It shows the items to download, a
 * target folder and file name, an optional encoding container, and the users and roles to share
 * with. OK, Cancel and encode toggling are handed to DownloadSettingViewPresenter. The container
 * injects the presenter through the Presenter setter, which links the presenter back to this view
 * before OnLoad calls OnViewReady, so the presenter can fill the controls through the properties
 * and Display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.ObjectBuilder;

using Mam.Entity;
using VSEncode;
using VSEncode.UILib;

namespace MamClient2.DownloadStation
{
    /// <summary>
    /// 下载设置对话框：本地目录、文件名、编码、预览与共享。
    /// </summary>
    [SmartPart]
    public class DownloadSettingView : XtraUserControl, IDownloadSettingView
    {
        private DownloadSettingViewPresenter _presenter;

        /// <summary>
        /// Set by the container on creation; the presenter is linked back to this view here.
        /// </summary>
        [CreateNew]
        public DownloadSettingViewPresenter Presenter
        {
            // The setter is write-only. The view keeps the presenter for its event handlers and
            // disposes it together with itself.
            set
            {
                _presenter = value;
                _presenter.View = this;
            }
        }

        public DownloadSettingView()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            _presenter.OnViewReady();
            // This is read after OnViewReady, so the presenter has already prepared its state
            // before the check box is enabled or disabled.
            chkEncode.Enabled = _presenter.CanEncode;
            base.OnLoad(e);
        }

        public void Display(IList<ClientDownloadItem> matList)
        {
            lstItems.Items.Clear();
            foreach (ClientDownloadItem item in matList)
            {
                // Each line reads "(id) name". For example, item 42 named News gives "(42) News".
                lstItems.Items.Add(string.Format("({0}) {1}", item.MatId, item.MatName));
            }
            // The file name applies to a single item only.
            txtFileName.Enabled = matList.Count == 1;
        }

        public IEncodeParam EncodeParam
        {
            // Null when encoding is unchecked, or when the selected entry is not an IEncodeParam,
            // as when the container list is empty.
            get { return EncodeChecked ? cmbContainer.SelectedItem as IEncodeParam : null; }
        }

        public bool EncodeChecked
        {
            get { return chkEncode.Checked; }
        }

        public ContainerDisplayMode EncodeSettingMode
        {
            get { return _encodeSettingMode; }
            set
            {
                _encodeSettingMode = value;
                // Changing the mode refills the containers for that mode and selects the first
                // one, or nothing (index -1) when the mode has none.
                cmbContainer.Items.Clear();
                cmbContainer.Items.AddRange(ContainerList.Of(value));
                cmbContainer.SelectedIndex = cmbContainer.Items.Count > 0 ? 0 : -1;
            }
        }
        private ContainerDisplayMode _encodeSettingMode;

        public string LocalFolder
        {
            get { return txtFolder.Text; }
            set { txtFolder.Text = value; }
        }

        public string FileName
        {
            get { return txtFileName.Text; }
            set { txtFileName.Text = value; }
        }

        public void ShowUsersAndRoles(IEnumerable<MamUser> users, IEnumerable<MamRole> roles)
        {
            lstUsers.Items.Clear();
            foreach (MamUser user in users)
            {
                lstUsers.Items.Add(user);
            }
            lstRoles.Items.Clear();
            foreach (MamRole role in roles)
            {
                lstRoles.Items.Add(role);
            }
        }

        public IList<MamUser> SelectedUsers
        {
            // Only checked entries count. The cast relies on ShowUsersAndRoles having filled the
            // list with MamUser objects.
            get { return lstUsers.CheckedItems.Cast<MamUser>().ToList(); }
        }

        public IList<MamRole> SelectedRoles
        {
            get { return lstRoles.CheckedItems.Cast<MamRole>().ToList(); }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The dialog opens at the current folder, and cancelling leaves the text box
                // unchanged.
                dialog.SelectedPath = txtFolder.Text;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    txtFolder.Text = dialog.SelectedPath;
                }
            }
        }

        private void chkEncode_CheckedChanged(object sender, EventArgs e)
        {
            // cmbContainer starts disabled in InitializeComponent, so this handler is where it
            // becomes usable.
            cmbContainer.Enabled = chkEncode.Checked;
            _presenter.EnableEncode(chkEncode.Checked);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _presenter.OK();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _presenter.Cancel();
        }

        protected override void Dispose(bool disposing)
        {
            // The presenter goes with the view. It is null only if the container never set it.
            if (disposing && _presenter != null)
            {
                _presenter.Dispose();
            }
            base.Dispose(disposing);
        }

        private DeckWorkspace _workspacePlayer;
        private ListBox lstItems;
        private TextBox txtFolder;
        private Button btnBrowse;
        private TextBox txtFileName;
        private CheckBox chkEncode;
        private ComboBox cmbContainer;
        private CheckedListBox lstUsers;
        private CheckedListBox lstRoles;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Uses a fixed pixel layout: the player workspace fills the left side and the settings
        /// stack on the right between x 392 and 732. The workspace's Name is the key under which
        /// the builder adds it to the work item's Workspaces.
        /// </summary>
        private void InitializeComponent()
        {
            _workspacePlayer = new DeckWorkspace();
            lstItems = new ListBox();
            txtFolder = new TextBox();
            btnBrowse = new Button();
            txtFileName = new TextBox();
            chkEncode = new CheckBox();
            cmbContainer = new ComboBox();
            lstUsers = new CheckedListBox();
            lstRoles = new CheckedListBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // _workspacePlayer
            _workspacePlayer.Name = "DownloadSettingPlayerWorkspace";
            _workspacePlayer.Location = new Point(8, 8);
            _workspacePlayer.Size = new Size(368, 306);
            // lstItems
            lstItems.Location = new Point(392, 26);
            lstItems.Size = new Size(340, 64);
            // txtFolder, btnBrowse
            txtFolder.Location = new Point(392, 114);
            txtFolder.Size = new Size(260, 21);
            btnBrowse.Location = new Point(658, 112);
            btnBrowse.Size = new Size(74, 24);
            btnBrowse.Text = "浏览...";
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            // txtFileName
            txtFileName.Location = new Point(392, 160);
            txtFileName.Size = new Size(340, 21);
            // chkEncode, cmbContainer
            chkEncode.Location = new Point(392, 190);
            chkEncode.Size = new Size(90, 24);
            chkEncode.Text = "编码下载";
            chkEncode.CheckedChanged += new EventHandler(chkEncode_CheckedChanged);
            cmbContainer.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbContainer.Enabled = false;
            cmbContainer.Location = new Point(488, 190);
            cmbContainer.Size = new Size(244, 20);
            // lstUsers, lstRoles
            lstUsers.CheckOnClick = true;
            lstUsers.Location = new Point(392, 238);
            lstUsers.Size = new Size(166, 76);
            lstRoles.CheckOnClick = true;
            lstRoles.Location = new Point(566, 238);
            lstRoles.Size = new Size(166, 76);
            // btnOK, btnCancel
            btnOK.Location = new Point(576, 326);
            btnOK.Size = new Size(75, 25);
            btnOK.Text = "确定";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Location = new Point(657, 326);
            btnCancel.Size = new Size(75, 25);
            btnCancel.Text = "取消";
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // DownloadSettingView
            AddLabel("下载项目", 392, 8);
            AddLabel("本地目录", 392, 96);
            AddLabel("文件名（仅单个项目）", 392, 142);
            AddLabel("共享给用户", 392, 220);
            AddLabel("共享给角色", 566, 220);
            Controls.AddRange(new Control[] {
                _workspacePlayer, lstItems, txtFolder, btnBrowse, txtFileName, chkEncode,
                cmbContainer, lstUsers, lstRoles, btnOK, btnCancel});
            Name = "DownloadSettingView";
            Size = new Size(744, 360);
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLabel(string text, int x, int y)
        {
            // AutoSize lets each label take the width its text needs, so only its top-left corner
            // is given.
            Controls.Add(new Label { Text = text, Location = new Point(x, y), AutoSize = true });
        }
    }
}
