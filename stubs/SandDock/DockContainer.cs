// Stand-in for the SandDock dock container and windows: a docked control laid out by its layout system, with a resize grip.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandDock
{
    /// <summary>
    /// These rules are only stored and nothing here reads them, while SandDock uses them to limit
    /// where a window may be docked, floated or tabbed.
    /// </summary>
    public class DockingRules
    {
        public bool AllowDockBottom { get; set; }
        public bool AllowDockLeft { get; set; }
        public bool AllowDockRight { get; set; }
        public bool AllowDockTop { get; set; }
        public bool AllowFloat { get; set; }
        public bool AllowTab { get; set; }
    }

    public class DockControl : Control
    {
        public DockControl()
        {
            DockingRules = new DockingRules();
        }

        public DockingRules DockingRules { get; set; }
        public Guid Guid { get; set; }
        public bool ShowOptions { get; set; }
    }

    public class DockableWindow : DockControl
    {
    }

    public class DockContainer : Control
    {
        private const int GripSize = 4;

        private readonly Grip grip;
        private LayoutSystemBase layoutSystem;
        private Control root;
        private SandDockManager manager;
        private int contentSize = 200;

        public DockContainer()
        {
            grip = new Grip(this);
            Controls.Add(grip);
            UpdateGrip();
        }

        // The size across the docked edge, without the grip; a Fill container only keeps the value.
        public int ContentSize
        {
            get { return Dock == DockStyle.Left || Dock == DockStyle.Right ? Width - GripSize
                    : Dock == DockStyle.Top || Dock == DockStyle.Bottom ? Height - GripSize : contentSize; }
            set
            {
                contentSize = value;
                ApplyContentSize();
            }
        }

        public LayoutSystemBase LayoutSystem
        {
            get { return layoutSystem; }
            set
            {
                layoutSystem = value;
                Control old = root;
                root = value == null ? null : value.Build();
                if (root != null)
                {
                    root.Dock = DockStyle.Fill;
                    Controls.Add(root);
                    root.BringToFront();
                }
                if (old != null)
                {
                    Controls.Remove(old);
                    old.Dispose();
                }
            }
        }

        public SandDockManager Manager
        {
            get { return manager; }
            set
            {
                if (manager != null)
                {
                    manager.Containers.Remove(this);
                }
                manager = value;
                if (manager != null)
                {
                    manager.Containers.Add(this);
                }
                ApplyRenderer();
            }
        }

        internal IEnumerable<ControlLayoutSystem> ControlSystems()
        {
            return layoutSystem == null ? new ControlLayoutSystem[0] : layoutSystem.ControlSystems();
        }

        internal void ApplyRenderer()
        {
            if (manager != null && manager.Renderer != null)
            {
                BackColor = manager.Renderer.BackColor;
            }
            else
            {
                ResetBackColor();
            }
        }

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            UpdateGrip();
            ApplyContentSize();
        }

        private void ApplyContentSize()
        {
            if (Dock == DockStyle.Left || Dock == DockStyle.Right)
            {
                Width = contentSize + GripSize;
            }
            else if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
            {
                Height = contentSize + GripSize;
            }
        }

        private void UpdateGrip()
        {
            DockStyle side = Dock == DockStyle.Left ? DockStyle.Right
                : Dock == DockStyle.Right ? DockStyle.Left
                : Dock == DockStyle.Top ? DockStyle.Bottom
                : Dock == DockStyle.Bottom ? DockStyle.Top : DockStyle.None;
            grip.Visible = side != DockStyle.None;
            grip.Dock = side;
            grip.Size = new Size(GripSize, GripSize);
            grip.Cursor = side == DockStyle.Left || side == DockStyle.Right ? Cursors.VSplit : Cursors.HSplit;
        }

        // Dragging the grip changes the container's ContentSize by the distance moved.
        private class Grip : Control
        {
            private readonly DockContainer owner;
            private Point down;

            public Grip(DockContainer owner)
            {
                this.owner = owner;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                down = e.Location;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                int delta = Dock == DockStyle.Right ? e.X - down.X : Dock == DockStyle.Left ? down.X - e.X
                    : Dock == DockStyle.Bottom ? e.Y - down.Y : down.Y - e.Y;
                int max = owner.Manager != null ? owner.Manager.MaximumDockContainerSize : int.MaxValue;
                owner.ContentSize = Math.Max(20, Math.Min(max, owner.ContentSize + delta));
            }
        }
    }
}
