using Microsoft.Practices.CompositeUI;

namespace MamClient2.Infrastructure.Interface
{
    /// <summary>
    /// Runs a work item: the controller is built in it and Run adds its services and views.
    /// </summary>
    public abstract class WorkItemController
    {
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public abstract void Run();

        /// <summary>
        /// Adds a new T to the work item's smart parts and shows it in the named workspace.
        /// </summary>
        protected T ShowViewInWorkspace<T>(string workspaceName)
        {
            return ViewShower.Show<T>(WorkItem, workspaceName);
        }
    }

    internal static class ViewShower
    {
        public static T Show<T>(WorkItem workItem, string workspaceName)
        {
            T view = workItem.SmartParts.AddNew<T>();
            workItem.Workspaces[workspaceName].Show(view);
            return view;
        }
    }

    /// <summary>
    /// A work item that builds its controller in itself on first use.
    /// </summary>
    public class ControlledWorkItem<TController> : WorkItem
    {
        private TController _controller;

        public TController Controller
        {
            get
            {
                if (_controller == null)
                {
                    _controller = Items.AddNew<TController>();
                }
                return _controller;
            }
        }
    }
}
