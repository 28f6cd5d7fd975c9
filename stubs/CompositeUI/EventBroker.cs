// Stand-in for the framework's event broker: publications and subscriptions joined by topic,
// delivered in the publication's scope on the subscription's thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public enum PublicationScope
    {
        Global,
        WorkItem,
        Descendants
    }

    /// <summary>
    /// Only Publisher and UserInterface exist here. The library's ThreadOption also offers
    /// Background, which runs the subscriber on a worker thread.
    /// </summary>
    public enum ThreadOption
    {
        Publisher,
        UserInterface
    }

    [AttributeUsage(AttributeTargets.Event, AllowMultiple = true)]
    public class EventPublicationAttribute : Attribute
    {
        public EventPublicationAttribute(string topic, PublicationScope scope)
        {
            Topic = topic;
            Scope = scope;
        }

        public string Topic { get; private set; }
        public PublicationScope Scope { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class EventSubscriptionAttribute : Attribute
    {
        public EventSubscriptionAttribute(string topic, ThreadOption thread)
        {
            Topic = topic;
            Thread = thread;
        }

        public string Topic { get; private set; }
        public ThreadOption Thread { get; private set; }
    }

    /// <summary>
    /// One broker serves the whole work item tree; it lives in the root work item.
    /// </summary>
    internal class EventBroker
    {
        /// <summary>
        /// Subscribers are held by strong references until RemoveAll runs for their work item. The
        /// library holds subscribers weakly.
        /// </summary>
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public void Register(WorkItem workItem, object item)
        {
            foreach (EventInfo ev in item.GetType().GetEvents())
            {
                foreach (EventPublicationAttribute attr in ev.GetCustomAttributes(typeof(EventPublicationAttribute), true))
                {
                    Publication publication = new Publication(this, attr, workItem);
                    Delegate handler = Delegate.CreateDelegate(ev.EventHandlerType, publication, Publication.FireMethod);
                    ev.AddEventHandler(item, handler);
                    workItem.Teardown.Add(() => ev.RemoveEventHandler(item, handler));
                }
            }
            foreach (MethodInfo method in item.GetType().GetMethods())
            {
                foreach (EventSubscriptionAttribute attr in method.GetCustomAttributes(typeof(EventSubscriptionAttribute), true))
                {
                    lock (_subscriptions)
                    {
                        _subscriptions.Add(new Subscription(attr, workItem, item, method));
                    }
                }
            }
        }

        public void RemoveAll(WorkItem workItem)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.WorkItem == workItem);
            }
        }

        public void Fire(string topic, object sender, EventArgs e, WorkItem source, PublicationScope scope)
        {
            Subscription[] targets;
            lock (_subscriptions)
            {
                targets = _subscriptions.Where(s => s.Topic == topic && InScope(s.WorkItem, source, scope)).ToArray();
            }
            foreach (Subscription subscription in targets)
            {
                subscription.Invoke(sender, e);
            }
        }

        private static bool InScope(WorkItem subscriber, WorkItem source, PublicationScope scope)
        {
            if (scope == PublicationScope.Global)
            {
                return true;
            }
            if (scope == PublicationScope.WorkItem)
            {
                return subscriber == source;
            }
            for (WorkItem wi = subscriber; wi != null; wi = wi.Parent)
            {
                if (wi == source)
                {
                    return true;
                }
            }
            return false;
        }

        private class Publication
        {
            public static readonly MethodInfo FireMethod = typeof(Publication).GetMethod("OnFired");
            private readonly EventBroker _broker;
            private readonly EventPublicationAttribute _attr;
            private readonly WorkItem _workItem;

            public Publication(EventBroker broker, EventPublicationAttribute attr, WorkItem workItem)
            {
                _broker = broker;
                _attr = attr;
                _workItem = workItem;
            }

            public void OnFired(object sender, EventArgs e)
            {
                _broker.Fire(_attr.Topic, sender, e, _workItem, _attr.Scope);
            }
        }

        private class Subscription
        {
            private readonly ThreadOption _thread;
            private readonly object _target;
            private readonly MethodInfo _method;
            // The thread that subscribed, taken as the user interface thread.
            private readonly SynchronizationContext _context = SynchronizationContext.Current;
            private readonly int _threadId = Thread.CurrentThread.ManagedThreadId;

            public Subscription(EventSubscriptionAttribute attr, WorkItem workItem, object target, MethodInfo method)
            {
                Topic = attr.Topic;
                _thread = attr.Thread;
                WorkItem = workItem;
                _target = target;
                _method = method;
            }

            public string Topic { get; private set; }
            public WorkItem WorkItem { get; private set; }

            public void Invoke(object sender, EventArgs e)
            {
                if (_thread == ThreadOption.UserInterface && _context != null && Thread.CurrentThread.ManagedThreadId != _threadId)
                {
                    _context.Send(delegate { Call(sender, e); }, null);
                }
                else
                {
                    Call(sender, e);
                }
            }

            private void Call(object sender, EventArgs e)
            {
                try
                {
                    _method.Invoke(_target, new object[] { sender, e });
                }
                catch (TargetInvocationException ex)
                {
                    // A throwing subscriber stops delivery to the rest, and its exception reaches
                    // the publisher as it is. The library calls every subscriber and then throws
                    // one EventTopicException that holds all their exceptions.
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}
