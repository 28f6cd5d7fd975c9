// Stand-in for the composite UI framework: the work item with its services, state, collections
// and commands.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI
{
    public class WorkItem
    {
        private string _id = Guid.NewGuid().ToString();
        private readonly EventBroker.EventBroker _broker;
        // What Terminate undoes: handlers, subscriptions and invokers joined for objects built here.
        internal readonly List<Action> Teardown = new List<Action>();
        internal readonly List<object> Built = new List<object>();

        public WorkItem()
        {
            _broker = new EventBroker.EventBroker();
            State = new State(_id);
            Services = new ServiceCollection(this);
            Items = new ManagedObjectCollection<object>(this);
            SmartParts = new ManagedObjectCollection<object>(this);
            WorkItems = new ManagedObjectCollection<WorkItem>(this);
            Workspaces = new WorkspaceCollection(this);
            Commands = new CommandCollection();
        }

        public string ID
        {
            get { return _id; }
            set { _id = value; State.ID = value; }
        }

        public WorkItem Parent { get; private set; }
        public State State { get; private set; }
        public ServiceCollection Services { get; private set; }
        public ManagedObjectCollection<object> Items { get; private set; }
        public ManagedObjectCollection<object> SmartParts { get; private set; }
        public ManagedObjectCollection<WorkItem> WorkItems { get; private set; }
        public WorkspaceCollection Workspaces { get; private set; }
        public CommandCollection Commands { get; private set; }

        internal EventBroker.EventBroker Broker
        {
            get { return Parent == null ? _broker : Parent.Broker; }
        }

        internal void SetParent(WorkItem parent)
        {
            Parent = parent;
        }

        public void Save()
        {
            Services.Get<IStatePersistenceService>().Save(State);
        }

        public void Load()
        {
            State loaded = Services.Get<IStatePersistenceService>().Load(ID);
            foreach (string key in loaded.Keys)
            {
                State[key] = loaded[key];
            }
        }

        /// <summary>
        /// Ends the work item and its children: takes off what was joined for the objects built in
        /// it and disposes them.
        /// </summary>
        public void Terminate()
        {
            foreach (WorkItem child in new List<WorkItem>(WorkItems))
            {
                child.Terminate();
            }
            Teardown.ForEach(undo => undo());
            Teardown.Clear();
            Broker.RemoveAll(this);
            for (int i = Built.Count - 1; i >= 0; i--)
            {
                IDisposable disposable = Built[i] as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            Built.Clear();
            if (Parent != null)
            {
                Parent.WorkItems.Remove(this);
            }
        }
    }

    /// <summary>
    /// Services of a work item; Get searches the parents and builds an on-demand service on first use.
    /// </summary>
    public class ServiceCollection
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private readonly Dictionary<Type, Type> _onDemand = new Dictionary<Type, Type>();

        internal ServiceCollection(WorkItem owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// This stub has no Get overload taking an ensureExists flag, so a missing service always
        /// gives null here, while the framework's Get&lt;T&gt;(true) throws when the service is not
        /// found.
        /// </summary>
        public T Get<T>()
        {
            return (T)Get(typeof(T));
        }

        public object Get(Type type)
        {
            if (type == typeof(WorkItem))
            {
                return _owner;
            }
            for (WorkItem wi = _owner; wi != null; wi = wi.Parent)
            {
                object service = wi.Services.GetLocal(type);
                if (service != null)
                {
                    return service;
                }
            }
            return null;
        }

        private object GetLocal(Type type)
        {
            object service;
            Type impl;
            if (!_services.TryGetValue(type, out service) && _onDemand.TryGetValue(type, out impl))
            {
                _onDemand.Remove(type);
                service = _owner.Items.AddNew(impl);
                _services[type] = service;
            }
            return service;
        }

        public void Add<T>(T service)
        {
            _services[typeof(T)] = service;
        }

        public void AddNew(Type impl, Type registerAs)
        {
            _services[registerAs] = _owner.Items.AddNew(impl);
        }

        public void AddOnDemand(Type impl, Type registerAs)
        {
            _onDemand[registerAs] = impl;
        }
    }

    /// <summary>
    /// Objects of a work item; AddNew and Add build them in it (a work item becomes a child).
    /// </summary>
    public class ManagedObjectCollection<T> : IEnumerable<T>
    {
        private readonly WorkItem _owner;
        private readonly List<T> _items = new List<T>();

        internal ManagedObjectCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public TNew AddNew<TNew>() where TNew : T
        {
            return (TNew)AddNew(typeof(TNew));
        }

        public T AddNew(Type type)
        {
            return Add((T)Builder.Create(_owner, type));
        }

        public T Add(T item)
        {
            WorkItem child = item as WorkItem;
            if (child != null)
            {
                child.SetParent(_owner);
            }
            else
            {
                Builder.BuildUp(_owner, item);
            }
            _items.Add(item);
            return item;
        }

        public void Remove(T item)
        {
            _items.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Workspaces by name; the indexer searches the parents, enumeration gives this work item's own.
    /// </summary>
    public class WorkspaceCollection : IEnumerable<IWorkspace>
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<string, IWorkspace> _workspaces = new Dictionary<string, IWorkspace>();

        internal WorkspaceCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public IWorkspace this[string name]
        {
            get
            {
                IWorkspace workspace;
                if (_workspaces.TryGetValue(name, out workspace))
                {
                    return workspace;
                }
                return _owner.Parent == null ? null : _owner.Parent.Workspaces[name];
            }
        }

        public void Add(IWorkspace workspace, string name)
        {
            _workspaces[name] = workspace;
        }

        public IEnumerator<IWorkspace> GetEnumerator()
        {
            return _workspaces.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A work item's commands, each made on first use of its name.
    /// </summary>
    public class CommandCollection
    {
        private readonly Dictionary<string, Command> _commands = new Dictionary<string, Command>();

        public Command this[string name]
        {
            get
            {
                Command command;
                if (!_commands.TryGetValue(name, out command))
                {
                    command = new Command();
                    _commands[name] = command;
                }
                return command;
            }
        }
    }

    /// <summary>
    /// The state of a work item, saved and loaded under its ID.
    /// </summary>
    [Serializable]
    public class State
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        public State(string id)
        {
            ID = id;
        }

        public string ID { get; set; }

        public ICollection<string> Keys
        {
            get { return _items.Keys; }
        }

        public object this[string key]
        {
            get
            {
                object value;
                _items.TryGetValue(key, out value);
                return value;
            }
            set { _items[key] = value; }
        }
    }

    public abstract class ModuleInit
    {
        public virtual void Load()
        {
        }
    }
}
