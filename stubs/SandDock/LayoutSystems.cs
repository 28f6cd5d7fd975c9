// Stand-in for the SandDock layout systems: split systems become SplitContainers, control systems become tab controls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TD.SandDock
{
    public abstract class LayoutSystemBase
    {
        internal LayoutSystemBase(SizeF workingSize)
        {
            WorkingSize = workingSize;
        }

        internal SizeF WorkingSize { get; private set; }

        internal abstract Control Build();

        internal abstract IEnumerable<ControlLayoutSystem> ControlSystems();
    }

    public class SplitLayoutSystem : LayoutSystemBase
    {
        private readonly Orientation orientation;
        private readonly LayoutSystemBase[] parts;

        // Orientation.Horizontal stacks the parts top to bottom, Vertical puts them side by side.
        public SplitLayoutSystem(SizeF workingSize, Orientation splitMode, LayoutSystemBase[] layoutSystems)
            : base(workingSize)
        {
            orientation = splitMode;
            parts = layoutSystems ?? new LayoutSystemBase[0];
        }

        internal override Control Build()
        {
            return parts.Length == 0 ? new Panel() : Build(0);
        }

        // The first part against all the rest, nested; the split is built at the parts' working
        // sizes, and a SplitContainer keeps that proportion when it is docked and resized.
        private Control Build(int first)
        {
            Control head = parts[first].Build();
            if (first == parts.Length - 1)
            {
                return head;
            }
            int size = (int)Extent(parts[first]);
            int total = (int)parts.Skip(first).Sum(p => Extent(p)) + 4;
            SplitContainer split = new SplitContainer();
            split.Orientation = orientation;
            split.SplitterWidth = 4;
            split.Size = orientation == Orientation.Horizontal ? new Size(100, total) : new Size(total, 100);
            split.SplitterDistance = size;
            Control tail = Build(first + 1);
            head.Dock = DockStyle.Fill;
            tail.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(head);
            split.Panel2.Controls.Add(tail);
            return split;
        }

        private float Extent(LayoutSystemBase part)
        {
            return Math.Max(30f, orientation == Orientation.Horizontal ? part.WorkingSize.Height : part.WorkingSize.Width);
        }

        internal override IEnumerable<ControlLayoutSystem> ControlSystems()
        {
            return parts.SelectMany(p => p.ControlSystems());
        }
    }

    public class ControlLayoutSystem : LayoutSystemBase
    {
        private readonly DockControl[] controls;
        private readonly DockControl selected;
        private TabControl tabs;

        // One titled tab per window, the selected window's tab shown.
        public ControlLayoutSystem(SizeF workingSize, DockControl[] controls, DockControl selected)
            : base(workingSize)
        {
            this.controls = controls ?? new DockControl[0];
            this.selected = selected;
        }

        internal DockControl SelectedControl
        {
            get { return tabs != null && tabs.SelectedTab != null ? (DockControl)tabs.SelectedTab.Tag : selected; }
        }

        internal void Select(Guid guid)
        {
            for (int i = 0; tabs != null && i < controls.Length; i++)
            {
                if (controls[i].Guid == guid)
                {
                    tabs.SelectedIndex = i;
                }
            }
        }

        internal override Control Build()
        {
            tabs = new TabControl();
            foreach (DockControl control in controls)
            {
                TabPage page = new TabPage(control.Text);
                page.BackColor = SystemColors.Control;
                page.Tag = control;
                control.Dock = DockStyle.Fill;
                control.TextChanged += (sender, e) => page.Text = control.Text;
                page.Controls.Add(control);
                tabs.TabPages.Add(page);
            }
            int index = Array.IndexOf(controls, selected);
            if (index >= 0)
            {
                tabs.SelectedIndex = index;
            }
            return tabs;
        }

        internal override IEnumerable<ControlLayoutSystem> ControlSystems()
        {
            return new[] { this };
        }
    }
}
