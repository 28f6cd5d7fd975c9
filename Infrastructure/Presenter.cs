/*
 * Gives views a presenter base that knows its work item and can close its view. Station layout
 * views get a further layer that tracks material-list selections and persists the dock layout. The
 * container sets WorkItem by service dependency and the view sets View, so both must be set before
 * CloseView or LayoutManager is used. StationPresenter stores each broker selection event by list
 * tag and then calls SetCommandStatus, so the subclass can read that selection through
 * SelectedMatsOf.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.SmartParts;
using Mam.Entity;
using MamClient2.Infrastructure.Interface.Constants;

namespace MamClient2.Infrastructure.Interface
{
    public abstract class Presenter<TView> : IDisposable
    {
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public TView View { get; set; }

        public virtual void OnViewReady()
        {
        }

        /// <summary>
        /// Closes the view in whichever workspace of this work item or its parents shows it.
        /// </summary>
        public void CloseView()
        {
            for (WorkItem wi = WorkItem; wi != null; wi = wi.Parent)
            {
                // Looping over a copy keeps the iteration valid if Close changes the work item's
                // workspace collection.
                foreach (IWorkspace workspace in new List<IWorkspace>(wi.Workspaces))
                {
                    workspace.Close(View);
                }
            }
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Presenter of a station's layout view: follows the selection of the material lists in the
    /// station and keeps the station's dock layout between runs.
    /// </summary>
    public abstract class StationPresenter<TView> : Presenter<TView>
    {
        private readonly Dictionary<string, List<Material>> _selections = new Dictionary<string, List<Material>>();
        private LayoutManager _layoutManager;

        protected abstract string StationId { get; }

        /// <summary>
        /// Called whenever the material list with this tag changes its selection.
        /// </summary>
        protected abstract void SetCommandStatus(string tag);

        protected List<Material> SelectedMatsOf(string tag)
        {
            List<Material> mats;
            // An unknown tag gives a fresh empty list, so callers never get null. A known tag
            // gives the very list carried by the event.
            return _selections.TryGetValue(tag, out mats) ? mats : new List<Material>();
        }

        protected LayoutManager LayoutManager
        {
            get
            {
                // Built lazily because StationId, View and WorkItem are only available after
                // construction. View must implement IStationView by the first load or save.
                if (_layoutManager == null)
                {
                    _layoutManager = new LayoutManager(StationId, View as IStationView, WorkItem.Services.Get<IStatePersistenceService>());
                }
                return _layoutManager;
            }
        }

        protected T ShowViewInWorkspace<T>(string workspaceName)
        {
            return ViewShower.Show<T>(WorkItem, workspaceName);
        }

        [EventSubscription(EventTopicNames.MatListSelectionChanged, ThreadOption.UserInterface)]
        public void OnMatListSelectionChanged(object sender, MatSelectionEventArgs e)
        {
            // A later event for the same tag replaces the earlier selection, and an empty list is
            // stored as it is.
            _selections[e.Tag] = e.Mats;
            SetCommandStatus(e.Tag);
        }

        [EventSubscription(EventTopicNames.MamShellClosing, ThreadOption.Publisher)]
        public void OnStationClosing(object sender, EventArgs e)
        {
            // Every shell-closing event overwrites this station's saved state with the current
            // layout.
            LayoutManager.SaveLayout();
        }
    }

    /// <summary>
    /// Saves a station's dock layout under its station id and restores it.
    /// </summary>
    public class LayoutManager
    {
        private readonly string _id;
        private readonly IStationView _view;
        private readonly IStatePersistenceService _store;

        public LayoutManager(string stationId, IStationView view, IStatePersistenceService store)
        {
            // For a station id "Download" the key is "Layout.Download". The layout string itself
            // sits under the "Layout" entry of that State.
            _id = "Layout." + stationId;
            _view = view;
            _store = store;
        }

        public void LoadLayout()
        {
            // With no saved state the dock manager keeps its designed layout. A stored value that
            // is not a string reaches SetLayout as null.
            if (_store.Contains(_id))
            {
                _view.SandDockMgr.SetLayout(_store.Load(_id)["Layout"] as string);
            }
        }

        public void SaveLayout()
        {
            State state = new State(_id);
            state["Layout"] = _view.SandDockMgr.GetLayout();
            _store.Save(state);
        }
    }
}
