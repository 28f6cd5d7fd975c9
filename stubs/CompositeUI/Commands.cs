// Stand-in for the framework's commands: handlers, invokers and the status that enables them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.Practices.CompositeUI.Commands
{
    /// <summary>
    /// Only Enabled and Disabled exist here, and UpdateInvoker only toggles Enabled. The library's
    /// CommandStatus also has Unavailable, which hides the command's invokers.
    /// </summary>
    public enum CommandStatus
    {
        Enabled,
        Disabled
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandHandlerAttribute : Attribute
    {
        public CommandHandlerAttribute(string commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; private set; }
    }

    public class Command
    {
        private CommandStatus _status = CommandStatus.Enabled;
        private readonly List<object> _invokers = new List<object>();

        public event EventHandler ExecuteAction;

        /// <summary>
        /// Setting the status enables or disables every invoker of the command.
        /// </summary>
        public CommandStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                _invokers.ForEach(UpdateInvoker);
            }
        }

        /// <summary>
        /// The invoker's event (a control's or menu item's "Click") executes the command.
        /// </summary>
        public void AddInvoker(object invoker, string eventName)
        {
            EventInfo ev = invoker.GetType().GetEvent(eventName);
            MethodInfo onInvoked = typeof(Command).GetMethod("OnInvoked", BindingFlags.Instance | BindingFlags.NonPublic);
            ev.AddEventHandler(invoker, Delegate.CreateDelegate(ev.EventHandlerType, this, onInvoked));
            _invokers.Add(invoker);
            UpdateInvoker(invoker);
        }

        public void Execute()
        {
            if (ExecuteAction != null)
            {
                ExecuteAction(this, EventArgs.Empty);
            }
        }

        private void OnInvoked(object sender, EventArgs e)
        {
            Execute();
        }

        private void UpdateInvoker(object invoker)
        {
            bool enabled = _status == CommandStatus.Enabled;
            if (invoker is Control)
            {
                ((Control)invoker).Enabled = enabled;
            }
            else if (invoker is ToolStripItem)
            {
                ((ToolStripItem)invoker).Enabled = enabled;
            }
        }
    }
}
