// Stand-in for the framework's smart parts and workspaces, the deck workspace on Windows Forms,
// and the module loader.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SmartPartAttribute : Attribute
    {
    }

    public interface IWorkspace
    {
        void Show(object smartPart);
        /// <summary>
        /// Closes the smart part if this workspace shows it; does nothing otherwise.
        /// </summary>
        void Close(object smartPart);
    }
}

namespace Microsoft.Practices.CompositeUI.WinForms
{
    /// <summary>
    /// Shows the last smart part shown in it on top of the others.
    /// </summary>
    public class DeckWorkspace : Control, SmartParts.IWorkspace
    {
        public void Show(object smartPart)
        {
            Control control = (Control)smartPart;
            if (!Controls.Contains(control))
            {
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
            }
            control.Show();
            control.BringToFront();
        }

        public void Close(object smartPart)
        {
            Control control = smartPart as Control;
            if (control != null && Controls.Contains(control))
            {
                Controls.Remove(control);
            }
        }
    }
}

namespace Microsoft.Practices.CompositeUI.Services
{
    public class ModuleLoaderService
    {
        /// <summary>
        /// Registers the module's [Service] classes on the root work item, then builds each
        /// ModuleInit of the assembly there and calls its Load.
        /// </summary>
        public void Load(WorkItem rootWorkItem, Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                foreach (ServiceAttribute attr in type.GetCustomAttributes(typeof(ServiceAttribute), false))
                {
                    if (attr.AddOnDemand)
                    {
                        rootWorkItem.Services.AddOnDemand(type, attr.RegisterAs);
                    }
                    else
                    {
                        rootWorkItem.Services.AddNew(type, attr.RegisterAs);
                    }
                }
            }
            foreach (Type type in assembly.GetTypes())
            {
                if (typeof(ModuleInit).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    ((ModuleInit)rootWorkItem.Items.AddNew(type)).Load();
                }
            }
        }
    }
}
