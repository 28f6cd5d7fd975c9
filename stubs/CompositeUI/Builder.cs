// Stand-in for the framework's object builder: constructor and property injection, and joining
// a built object to its work item's workspaces, commands and event topics.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Microsoft.Practices.ObjectBuilder
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public class InjectionConstructorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class CreateNewAttribute : Attribute
    {
    }

    internal static class Builder
    {
        /// <summary>
        /// Constructs with the [InjectionConstructor] or the only public constructor, filling its
        /// parameters from the work item; the caller then builds the object up.
        /// </summary>
        public static object Create(WorkItem workItem, Type type)
        {
            ConstructorInfo[] ctors = type.GetConstructors();
            ConstructorInfo ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectionConstructorAttribute), false))
                ?? (ctors.Length == 1 ? ctors[0] : type.GetConstructor(Type.EmptyTypes));
            object[] args = ctor.GetParameters().Select(p => Resolve(workItem, p.ParameterType, p)).ToArray();
            return ctor.Invoke(args);
        }

        private static object Resolve(WorkItem workItem, Type type, ICustomAttributeProvider site)
        {
            return site.IsDefined(typeof(CreateNewAttribute), false) ? workItem.Items.AddNew(type) : workItem.Services.Get(type);
        }

        public static void BuildUp(WorkItem workItem, object item)
        {
            Type type = item.GetType();
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (property.IsDefined(typeof(ServiceDependencyAttribute), true) || property.IsDefined(typeof(CreateNewAttribute), true))
                {
                    property.SetValue(item, Resolve(workItem, property.PropertyType, property), null);
                }
            }
            Control control = item as Control;
            if (control != null)
            {
                AddWorkspaces(workItem, control);
            }
            foreach (MethodInfo method in type.GetMethods())
            {
                foreach (CommandHandlerAttribute attr in method.GetCustomAttributes(typeof(CommandHandlerAttribute), true))
                {
                    Command command = workItem.Commands[attr.CommandName];
                    EventHandler handler = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), item, method);
                    command.ExecuteAction += handler;
                    workItem.Teardown.Add(() => command.ExecuteAction -= handler);
                }
            }
            workItem.Broker.Register(workItem, item);
            workItem.Built.Add(item);
        }

        // Workspaces inside a control join the work item under their Name.
        private static void AddWorkspaces(WorkItem workItem, Control control)
        {
            foreach (Control child in control.Controls)
            {
                IWorkspace workspace = child as IWorkspace;
                if (workspace != null)
                {
                    workItem.Workspaces.Add(workspace, child.Name);
                }
                AddWorkspaces(workItem, child);
            }
        }
    }
}

namespace Microsoft.Practices.CompositeUI
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ServiceDependencyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a class of a module as a service registered on the root work item when the module loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public ServiceAttribute(Type registerAs)
        {
            RegisterAs = registerAs;
        }

        public Type RegisterAs { get; private set; }
        public bool AddOnDemand { get; set; }
    }
}
