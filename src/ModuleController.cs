/*
 * Sets up the download station WorkItem through Run. Run registers services, restores any
 * persisted state, fixes the catalogue and player mode flags, and creates the station workspace
 * that holds LayoutView. The steps depend on each other, so their order in Run matters.
 */
using System;
using Microsoft.Practices.CompositeUI;
using MamClient2.CatalogueAuditPart;
using MamClient2.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI.Commands;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Services;
using Mam.Server;
using Microsoft.Practices.CompositeUI.EventBroker;
using PlayerPart;
using MamClient2.PlayerPart;
using Mam.Entity;
using DevExpress.XtraEditors;
using Microsoft.Practices.CompositeUI.SmartParts;
using MamClient2.SearchFilterLib;
using MamClient2.Infrastructure.Interface.Constants;

namespace MamClient2.DownloadStation
{
    public class ModuleController : WorkItemController
    {
        private bool _displaySetInOutPoint = true;
        public bool DisplaySetInOutPoint
        {
            get { return _displaySetInOutPoint; }
        }

        /// <summary>
        /// Called when the ModuleController class is initialized.
        /// </summary>
        public override void Run()
        {
            // The ID is set first because AddStatus uses it as the key to look up and load
            // persisted state.
            WorkItem.ID = "DownloadStationID";
            // Services are registered before AddViews so they already exist when LayoutView is
            // created.
            AddServices();
            ExtendMenu();
            ExtendToolStrip();
            AddStatus();
            AddViews();
        }
        #region Extend UI

        private void AddStatus()
        {

            // Load is attempted only when the persistence service holds an entry for this ID.
            if (WorkItem.Services.Get<IStatePersistenceService>().Contains(WorkItem.ID))
            {
                WorkItem.Load();
            }

            // Assigned after Load, so these two values override whatever was restored: the
            // catalogue is read-only and the player starts in Player mode.
            WorkItem.State["CatalogueReadOnly"] = true;
            WorkItem.State["PlayerPartMode"] = PlayerPartMode.Player;
        }

        private void AddServices()
        {

            WorkItem.Services.Add<IShellUIExtensionService>(WorkItem.Services.Get<IShellUIExtensionServiceProvider>().CreateService(WorkItem));
            WorkItem.Services.Add<ICatalogStateService>(new CatalogStateService(false, false, this.WorkItem));

        }

        private void ExtendMenu()
        {
        }

        private void ExtendToolStrip()
        {
        }

        #endregion

        #region Build UI

        private void AddViews()
        {
            // The workspace must exist before ShowViewInWorkspace can place LayoutView in it under
            // the same title.
            WorkItem.Services.Get<IStationShell>().CreateWorkspace(StationTitles.DownloadStation);

            ShowViewInWorkspace<LayoutView>(StationTitles.DownloadStation);
        }

        #endregion
    }
}
