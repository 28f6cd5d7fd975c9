// Stand-in for the client's material list part: lists the materials of one state, publishes the selection
// and shows the context menu commands the stations offer.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Mam.Entity;
using MamClient2.Infrastructure.Interface;
using MamClient2.Infrastructure.Interface.Constants;
using MamClient2.SearchFilterLib;

namespace MamClient2.MaterialListPart
{
    [SmartPart]
    public class MatListView : UserControl
    {
        private readonly ListView _list = new ListView();
        private readonly Button _refresh = new Button();
        private bool _menuBuilt;

        [EventPublication("RequireMaterialListContextMenuCommands", PublicationScope.WorkItem)]
        public event EventHandler<MatListCommandEventArgs> RequireMaterialListContextMenuCommands;

        [EventPublication(EventTopicNames.MatListSelectionChanged, PublicationScope.WorkItem)]
        public event EventHandler<MatSelectionEventArgs> MatListSelectionChanged;

        public MatListView()
        {
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = true;
            _list.HideSelection = false;
            _list.Dock = DockStyle.Fill;
            _list.Columns.Add("ID", 60);
            _list.Columns.Add("名称", 200);
            _list.Columns.Add("类型", 80);
            _list.ContextMenuStrip = new ContextMenuStrip();
            _list.SelectedIndexChanged += delegate { FireSelectionChanged(); };
            _refresh.Text = "刷新";
            _refresh.Dock = DockStyle.Top;
            _refresh.Click += delegate { LoadMaterials(); };
            Controls.Add(_list);
            Controls.Add(_refresh);
        }

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        [ServiceDependency]
        public IClientEntrance ClientEntrance { get; set; }

        public FixedMatStateAlter SearchAlter { get; set; }
        public MaterialStateFilter MatFilter { get; set; }
        public string StringTag { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The station sets SearchAlter, MatFilter and StringTag only after showing the view.
            BeginInvoke(new MethodInvoker(FirstLoad));
        }

        private void FirstLoad()
        {
            if (!_menuBuilt)
            {
                _menuBuilt = true;
                BuildContextMenu();
            }
            LoadMaterials();
        }

        private void BuildContextMenu()
        {
            MatListCommandEventArgs args = new MatListCommandEventArgs();
            if (RequireMaterialListContextMenuCommands != null)
            {
                RequireMaterialListContextMenuCommands(this, args);
            }
            foreach (KeyValuePair<string, string> command in args.Commands)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(command.Value);
                _list.ContextMenuStrip.Items.Add(item);
                WorkItem.Commands[command.Key].AddInvoker(item, "Click");
            }
        }

        private void LoadMaterials()
        {
            _list.BeginUpdate();
            _list.Items.Clear();
            if (SearchAlter != null)
            {
                foreach (Material m in ClientEntrance.ServerHandle.MaterialManager.GetMaterials(SearchAlter.State))
                {
                    if (MatFilter == null || MatFilter.Accept(m))
                    {
                        ListViewItem item = new ListViewItem(new string[] { m.Id.ToString(), m.Name, m.Type.ToString() });
                        item.Tag = m;
                        _list.Items.Add(item);
                    }
                }
            }
            _list.EndUpdate();
            FireSelectionChanged();
        }

        private void FireSelectionChanged()
        {
            List<Material> mats = new List<Material>();
            foreach (ListViewItem item in _list.SelectedItems)
            {
                mats.Add((Material)item.Tag);
            }
            if (MatListSelectionChanged != null)
            {
                MatListSelectionChanged(this, new MatSelectionEventArgs(StringTag, mats));
            }
        }
    }
}
