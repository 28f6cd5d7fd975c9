// Stand-in for the client's VSNet catalogue part: lists the chosen material's catalogues in a modal window.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Mam.Entity;

namespace MamClient2.VSNetCatalogPart
{
    [SmartPart]
    public class CatalogLayoutView : UserControl
    {
        private readonly ListView _list = new ListView();

        public CatalogLayoutView()
        {
            Size = new System.Drawing.Size(480, 260);
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.Dock = DockStyle.Fill;
            _list.Columns.Add("标题", 150);
            _list.Columns.Add("内容", 300);
            Button close = new Button();
            close.Text = "关闭";
            close.Dock = DockStyle.Bottom;
            close.Click += delegate { WorkItem.Workspaces["ModalWindows"].Close(this); };
            Controls.Add(_list);
            Controls.Add(close);
        }

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            List<VSNetCatalog> catalogs = WorkItem.State["CurrentVSNetCatalogs"] as List<VSNetCatalog>;
            if (catalogs != null)
            {
                foreach (VSNetCatalog c in catalogs)
                {
                    _list.Items.Add(new ListViewItem(new string[] { c.Title, c.Content }));
                }
            }
        }
    }
}
