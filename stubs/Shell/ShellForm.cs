// Stand-in for the client shell's main window: the root work item with the shell's services, the
// station pages, the menu and toolbar, the modal window workspace; it loads the module.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;
using MamClient2.Infrastructure.Interface;
using MamClient2.Infrastructure.Interface.Constants;

namespace Shell
{
    public class ShellForm : Form, IStationShell, IShellUIExtensionServiceProvider
    {
        private readonly WorkItem _root = new WorkItem();
        private readonly MenuStrip _menu = new MenuStrip();
        private readonly ToolStrip _toolBar = new ToolStrip();
        private readonly TabControl _stations = new TabControl();
        private readonly List<ShellUIExtensionService> _extensions = new List<ShellUIExtensionService>();

        [EventPublication(EventTopicNames.MamStationActived, PublicationScope.Global)]
        public event EventHandler StationActived;

        [EventPublication(EventTopicNames.MamShellClosing, PublicationScope.Global)]
        public event EventHandler ShellClosing;

        public ShellForm(NameValueCollection settings)
        {
            Text = "媒资客户端";
            Size = new Size(1024, 720);
            _stations.Dock = DockStyle.Fill;
            _stations.SelectedIndexChanged += delegate { ActivateStation(); };
            Controls.Add(_stations);
            Controls.Add(_toolBar);
            Controls.Add(_menu);
            MainMenuStrip = _menu;

            ClientEntrance entrance = new ClientEntrance(settings);
            _root.Services.Add<IClientEntrance>(entrance);
            _root.Services.Add<IUserCanDoWhatService>(new UserRightsService(entrance.GetAppSetting("Rights", "")));
            _root.Services.Add<IStatePersistenceService>(new FileStatePersistenceService(entrance.GetAppSetting("StateFolder", "state")));
            _root.Services.Add<IShellUIExtensionServiceProvider>(this);
            _root.Services.Add<IStationShell>(this);
            _root.Services.Add<IMessageBoxService>(new MessageBoxService());
            _root.Services.Add<IProcessReporterService>(new ProcessReporterService());
            _root.Services.Add<IOptionStoreService>(new OptionStoreService(int.Parse(entrance.GetAppSetting("AutoClearDownloadDays", "0"))));
            _root.Workspaces.Add(new ModalWorkspace(this), "ModalWindows");
            _root.Items.Add(this);
        }

        public WorkItem RootWorkItem
        {
            get { return _root; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            new ModuleLoaderService().Load(_root, typeof(MamClient2.DownloadStation.Module).Assembly);
            ActivateStation();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (ShellClosing != null)
            {
                ShellClosing(this, EventArgs.Empty);
            }
            base.OnFormClosing(e);
        }

        // The station shown takes the menu and toolbar: what the stations added is taken off first.
        private void ActivateStation()
        {
            _extensions.ForEach(ext => ext.Clear());
            if (_stations.SelectedTab != null && StationActived != null)
            {
                StationActived(this, EventArgs.Empty);
            }
        }

        public void CreateWorkspace(string stationTitle)
        {
            DeckWorkspace workspace = new DeckWorkspace();
            workspace.Dock = DockStyle.Fill;
            TabPage page = new TabPage(stationTitle);
            page.Controls.Add(workspace);
            _stations.TabPages.Add(page);
            _root.Workspaces.Add(workspace, stationTitle);
        }

        public IShellUIExtensionService CreateService(WorkItem stationWorkItem)
        {
            ShellUIExtensionService service = new ShellUIExtensionService(_menu, _toolBar);
            _extensions.Add(service);
            return service;
        }
    }

    /// <summary>
    /// Adds a station's top menus, menu items and toolbar buttons, each an invoker of its command.
    /// </summary>
    public class ShellUIExtensionService : IShellUIExtensionService
    {
        private readonly MenuStrip _menu;
        private readonly ToolStrip _toolBar;
        private readonly List<ToolStripItem> _added = new List<ToolStripItem>();

        public ShellUIExtensionService(MenuStrip menu, ToolStrip toolBar)
        {
            _menu = menu;
            _toolBar = toolBar;
        }

        public void AddTopMenu(string text)
        {
            Add(_menu.Items, new ToolStripMenuItem(text));
        }

        public void AddToolBarSeparator()
        {
            Add(_toolBar.Items, new ToolStripSeparator());
        }

        public void AddSubmenuItemAndButton(string topMenuText, Command command, string text, Image image)
        {
            ToolStripMenuItem top = (ToolStripMenuItem)_added.Find(item => item.Owner == _menu && item.Text == topMenuText);
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text, image);
            ToolStripButton button = new ToolStripButton(text, image);
            Add(top.DropDownItems, menuItem);
            Add(_toolBar.Items, button);
            command.AddInvoker(menuItem, "Click");
            command.AddInvoker(button, "Click");
        }

        private void Add(ToolStripItemCollection items, ToolStripItem item)
        {
            items.Add(item);
            _added.Add(item);
        }

        public void Clear()
        {
            foreach (ToolStripItem item in _added)
            {
                if (item.Owner != null)
                {
                    item.Owner.Items.Remove(item);
                }
            }
            _added.Clear();
        }
    }

    /// <summary>
    /// The workspace "ModalWindows": Show shows the smart part in a modal window and returns when
    /// the smart part is closed.
    /// </summary>
    public class ModalWorkspace : IWorkspace
    {
        private readonly Form _owner;
        private readonly Dictionary<Control, Form> _windows = new Dictionary<Control, Form>();

        public ModalWorkspace(Form owner)
        {
            _owner = owner;
        }

        public void Show(object smartPart)
        {
            Control control = (Control)smartPart;
            using (Form window = new Form())
            {
                window.Text = _owner.Text;
                window.ControlBox = false;
                window.FormBorderStyle = FormBorderStyle.FixedDialog;
                window.StartPosition = FormStartPosition.CenterParent;
                window.ClientSize = control.Size;
                control.Dock = DockStyle.Fill;
                window.Controls.Add(control);
                _windows[control] = window;
                // Only closing the smart part ends the window.
                window.FormClosing += delegate(object sender, FormClosingEventArgs e) { e.Cancel = _windows.ContainsKey(control); };
                window.ShowDialog(_owner);
            }
        }

        public void Close(object smartPart)
        {
            Control control = smartPart as Control;
            Form window;
            if (control != null && _windows.TryGetValue(control, out window))
            {
                _windows.Remove(control);
                window.Controls.Remove(control);
                window.Close();
            }
        }
    }
}
