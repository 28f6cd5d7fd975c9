// Stand-in for the SandDock manager: knows its dock containers and saves / restores their layout as a string.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using TD.SandDock.Rendering;

namespace TD.SandDock
{
    public class SandDockManager : Component
    {
        private RendererBase renderer;

        public SandDockManager()
        {
            Containers = new List<DockContainer>();
            MaximumDockContainerSize = 500;
        }

        public Control DockSystemContainer { get; set; }
        public bool EnableTabbedDocuments { get; set; }
        public int MaximumDockContainerSize { get; set; }
        public Form OwnerForm { get; set; }

        public RendererBase Renderer
        {
            get { return renderer; }
            set
            {
                renderer = value;
                foreach (DockContainer container in Containers)
                {
                    container.ApplyRenderer();
                }
            }
        }

        internal List<DockContainer> Containers { get; private set; }

        // "name=contentSize,selectedGuid,...;name=..." with one Guid per tabbed system.
        public string GetLayout()
        {
            StringBuilder text = new StringBuilder();
            foreach (DockContainer container in Containers)
            {
                if (text.Length > 0)
                {
                    text.Append(';');
                }
                text.Append(container.Name).Append('=').Append(container.ContentSize.ToString(CultureInfo.InvariantCulture));
                foreach (ControlLayoutSystem system in container.ControlSystems())
                {
                    DockControl selected = system.SelectedControl;
                    if (selected != null)
                    {
                        text.Append(',').Append(selected.Guid.ToString());
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// This reads only the string GetLayout writes here, not the XML layout that SandDock
        /// saves, so a layout saved by either one cannot be restored by the other.
        /// </summary>
        public void SetLayout(string layout)
        {
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }
            foreach (string part in layout.Split(';'))
            {
                string[] pair = part.Split('=');
                DockContainer container = pair.Length == 2 ? Containers.Find(c => c.Name == pair[0]) : null;
                if (container == null)
                {
                    continue;
                }
                string[] fields = pair[1].Split(',');
                int size;
                if (int.TryParse(fields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out size) && size > 0)
                {
                    container.ContentSize = Math.Min(size, MaximumDockContainerSize);
                }
                for (int i = 1; i < fields.Length; i++)
                {
                    Guid guid;
                    if (Guid.TryParse(fields[i], out guid))
                    {
                        foreach (ControlLayoutSystem system in container.ControlSystems())
                        {
                            system.Select(guid);
                        }
                    }
                }
            }
        }
    }
}
