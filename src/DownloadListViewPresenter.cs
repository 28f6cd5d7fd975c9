/*
 * Presents the download list, keeps its ClientDownloadItem rows in step with the server's download
 * records, and feeds the background download thread service, for which it is the item provider.
 * OnViewReady hands this presenter to the thread service, restores the saved items and store
 * folder, sets command states and only then starts the worker thread. After that, RefreshTimerTick
 * and the command handlers change the items, redraw them through the view, and call Notify to wake
 * the worker. The worker calls back through IItemProvider to get the next waiting item and to
 * report progress. When the shell closes, the items and folder are saved per user and the worker
 * is stopped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.Services;

using Mam;
using Mam.Entity;
using Mam.Server;
using MamClient2.Infrastructure.Interface;
using MamClient2.DownloadStation.Properties;

namespace MamClient2.DownloadStation
{
    public class DownloadListViewPresenter : Presenter<IDownloadListView>, IItemProvider
    {
        #region Services

        /// <summary>
        /// Both manager fields are set only by the ClientEntrance setter and come from the same
        /// ServerHandle.
        /// </summary>
        private IMaterialManager _matMgr;
        private IDownloadManager _downloadMgr;

        private IDownloadThreadService _downloadSvc;
        private IMessageBoxService _msgBoxSvc;
        private IProcessReporterService _procReportSvc;
        [ServiceDependency]
        public IClientEntrance ClientEntrance
        {
            set
            {
                _downloadMgr = value.ServerHandle.DownloadManager;
                _matMgr = value.ServerHandle.MaterialManager;
            }
        }
        [ServiceDependency]
        public IDownloadThreadService DownloadSvc
        {
            set    {  _downloadSvc = value;   }
        }
        [ServiceDependency]
        public IMessageBoxService MsgBoxSvc
        {
            set { _msgBoxSvc = value; }
        }
        [ServiceDependency]
        public IProcessReporterService ProcReportSvc
        {
            set { _procReportSvc = value; }
        }
        /// <summary>
        /// Looks the entrance service up in the WorkItem on every read instead of using the handle
        /// injected above.
        /// </summary>
        public MamServerRunningParams RunningParams
        {
            get
            {
                return WorkItem.Services.Get<IClientEntrance>().ServerHandle.RunningParams;
            }
        }
        #endregion

        /// <summary>
        /// Init must come before Run because WorkLoop calls the provider without a null check.
        /// LoadConfig also runs before Run, so the reloaded items are already in the view when the
        /// worker first asks for one.
        /// </summary>
        public override void OnViewReady()
        {
            _downloadSvc.Init(this);

            base.OnViewReady();

            LoadConfig();

            SetCommandStatus();

            _downloadSvc.Run();
        }

        /// <summary>
        /// Merges the server's download records into the view by item Id. For example, if the view
        /// holds 1, 2 and 3 and the server reports 2 and 4, then 2 is updated and 4 is added. Of
        /// the leftovers 1 and 3, an item that is Done stays and is reset, and any other item is
        /// removed.
        /// </summary>
        public void RefreshTimerTick()
        {
            // Dictionary<itemId, ClientDownloadItem>
            Dictionary<int, ClientDownloadItem> itemDic = new Dictionary<int, ClientDownloadItem>();
            foreach (ClientDownloadItem item in View.AllItems)
            {
                // Dictionary.Add throws on a repeated key, so two view rows with the same Id would
                // make the refresh fail.
                itemDic.Add(item.Id, item);
            }

            ClientDownloadItem downItem;
            Material mat;
            foreach (IDownloadItemInfo info in _downloadMgr.GetAllDownloadItemInfos())
            {
                // TryGetValue sets downItem to null on a miss, so the value left from the previous
                // iteration never carries over.
                itemDic.TryGetValue(info.Id, out downItem);
                if (downItem == null)
                {
                    mat = _matMgr.GetMaterial(info.MatId);
                    // A record whose material cannot be loaded is skipped, and the next tick tries
                    // it again.
                    if (mat != null)
                    {
                        // New rows take the thread service's current StoreFolder as their local
                        // folder.
                        downItem = new ClientDownloadItem(mat, info, _downloadSvc.StoreFolder, true);
                        View.AddItem(downItem);
                    }
                }
                else
                {
                    downItem.SetBy(info);
                    View.UpdateItem(downItem.Id);
                    // Removing the matched entry leaves only the rows the server no longer reports
                    // for the loop below.
                    itemDic.Remove(downItem.Id);
                }
            }

            // reset done items, remove the others
            foreach (ClientDownloadItem item in itemDic.Values)
            {
                // A finished download stays listed after the server drops its record, so SetBy
                // gets null because there is no record to copy.
                if (item.LocalState == LocalDownloadState.Done)
                {
                    item.SetBy(null);
                    View.UpdateItem(item.Id);
                }    
                else
                {
                    View.RemoveItem(item.Id);
                }
            }

            // Wakes the worker in case the refresh brought in items that are waiting.
            _downloadSvc.Notify();

            SetCommandStatus();
        }

        public void SelectItemsChanged()
        {
            // Skips the update while a reporter is open, since Remove and Delete recompute command
            // states themselves when their loop ends.
            if (_procReportSvc.InProcessing)
            {
                return;
            }
            SetCommandStatus();
        }

        #region Command Status

        /// <summary>
        /// Recomputes every selection-based command from the current selection. The string keys
        /// must match the CommandHandler names below.
        /// </summary>
        private void SetCommandStatus()
        {
            List<ClientDownloadItem> selItems = View.SelectedDownloadItems;
            WorkItem.Commands["EnableDownloadItem"].Status = 
                CanEnableDownloadItem(selItems) ? CommandStatus.Enabled : CommandStatus.Disabled;
            WorkItem.Commands["DisableDownloadItem"].Status = 
                CanDisableDownloadItem(selItems) ? CommandStatus.Enabled : CommandStatus.Disabled;
            WorkItem.Commands["RemoveDownloadItem"].Status = 
                CanRemoveDownloadItem(selItems) ? CommandStatus.Enabled : CommandStatus.Disabled;
            WorkItem.Commands["DeleteDownloadItem"].Status = 
                CanDeleteDownloadItem(selItems) ? CommandStatus.Enabled : CommandStatus.Disabled;
            WorkItem.Commands["SetDefaultDownloadLocalFolder"].Status =
                CanSetDefaultDownloadLocalFolder(selItems) ? CommandStatus.Enabled : CommandStatus.Disabled;
            WorkItem.Commands["OpenDownloadItemLocalFolder"].Status = 
                CanOpenDownloadItemLocalFolder(selItems) ? CommandStatus.Enabled : CommandStatus.Disabled;
            WorkItem.Commands["AddDownloadItemToEdiusBin"].Status =
                CanAddDownloadItemToEdiusBin(selItems) ? CommandStatus.Enabled : CommandStatus.Disabled;
        }

        /// <summary>
        /// Every selected item must be Done, and an empty selection gives false.
        /// </summary>
        private bool CanAddDownloadItemToEdiusBin(List<ClientDownloadItem> selItems)
        {
            if (selItems.Count == 0)
            {
                return false;
            }
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.LocalState != LocalDownloadState.Done)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Needs exactly one selected item, and that item must be Done.
        /// </summary>
        private bool CanOpenDownloadItemLocalFolder(List<ClientDownloadItem> selItems)
        {
            return selItems.Count == 1
                && selItems[0].LocalState == LocalDownloadState.Done;
        }

        /// <summary>
        /// Every selected item must allow the change. The Count check makes an empty selection
        /// false, because the loop passes it.
        /// </summary>
        private bool CanSetDefaultDownloadLocalFolder(List<ClientDownloadItem> selItems)
        {
            foreach (ClientDownloadItem item in selItems)
            {
                if (!item.CanSetDefaultDownloadLocalFolder)
                {
                    return false;
                }
            }
            return selItems.Count > 0;
        }

        /// <summary>
        /// True if any one selected item qualifies. Remove covers items with ShareToOther false,
        /// and Delete covers the shared ones.
        /// </summary>
        private bool CanRemoveDownloadItem(List<ClientDownloadItem> selItems)
        {
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.ShareToOther == false
                    && item.CanRemoveServerItem)
                {
                    return true;
                }
            }
            return false;
        }

        private bool CanDeleteDownloadItem(List<ClientDownloadItem> selItems)
        {
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.ShareToOther == true
                    && item.CanRemoveServerItem)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Enable and Disable need only one qualifying item, unlike adding to the bin, which needs
        /// all of them.
        /// </summary>
        private bool CanEnableDownloadItem(List<ClientDownloadItem> selItems)
        {
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.CanEnableLocalDownload)
                {
                    return true;
                }
            }
            return false;
        }

        private bool CanDisableDownloadItem(List<ClientDownloadItem> selItems)
        {
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.CanDisableLocalDownload)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        public void OnCloseView()
        {
            CloseView();
        }

        #region Commands

        /// <summary>
        /// Acts on every item whatever the selection. SetCommandStatus does not set the status of
        /// the "All" commands.
        /// </summary>
        [CommandHandler("EnableAllDownloadItem")]
        public void EnableAllDownloadItemCmd(object sender, EventArgs args)
        {
            List<ClientDownloadItem> selItems = View.AllItems;
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.EnableLocalDownload())
                {
                    View.UpdateItem(item.Id);
                }
            }
            // Wakes the worker so that newly enabled items start without waiting for the next
            // refresh.
            _downloadSvc.Notify();
            SetCommandStatus();
        }

        [CommandHandler("DisableAllDownloadItem")]
        public void DisableAllDownloadItemCmd(object sender, EventArgs args)
        {
            List<ClientDownloadItem> selItems = View.AllItems;
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.DisableLocalDownload())
                {
                    View.UpdateItem(item.Id);
                }
            }
            SetCommandStatus();
        }

        [CommandHandler("EnableDownloadItem")]
        public void EnableDownloadItemCmd(object sender, EventArgs args)
        {
            List<ClientDownloadItem> selItems = View.SelectedDownloadItems;
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.EnableLocalDownload())
                {
                    View.UpdateItem(item.Id);
                }
            }
            _downloadSvc.Notify();
            SetCommandStatus();
        }

        [CommandHandler("DisableDownloadItem")]
        public void DisableDownloadItemCmd(object sender, EventArgs args)
        {
            List<ClientDownloadItem> selItems = View.SelectedDownloadItems;            
            foreach (ClientDownloadItem item in selItems)
            {
                if (item.DisableLocalDownload())
                {
                    View.UpdateItem(item.Id);
                }   
            }
            SetCommandStatus();
        }

        /// <summary>
        /// Removes server records for the selected non-shared items, with a cancellable progress
        /// reporter. After each removal the record is fetched again: if none is left the row is
        /// dropped, and otherwise the row is updated from what remains. An
        /// InvalidOperationException is shown and the loop goes on to the next item. Other
        /// exceptions leave the handler.
        /// </summary>
        [CommandHandler("RemoveDownloadItem")]
        public void RemoveDownloadItemCmd(object sender, EventArgs args)
        {
            List<ClientDownloadItem> selItems = View.SelectedDownloadItems;
            using (IProcessReporter reporter = _procReportSvc.CreateReporter(Resources.RemoveDownloadItem, selItems.Count))
            {
                foreach (ClientDownloadItem item in selItems)
                {
                    // Next is called before the cancel check, so the item shown at cancel time is
                    // not processed.
                    reporter.Next(String.Format("({0}) - {1}", item.MatId, item.MatName));
                    if (reporter.IsPendingCancel)
                    {
                        break;
                    }

                    IDownloadItemInfo info;
                    try
                    {
                        // The same rule as CanRemoveDownloadItem is checked per item, because the
                        // selection may mix shared and non-shared items.
                        if (item.ShareToOther == false && item.CanRemoveServerItem)
                        {
                            _downloadMgr.RemoveDownloadItem(item.Id);
                            info = _downloadMgr.GetDownloadItem(item.Id);
                            if (info == null)
                            {
                                View.RemoveItem(item.Id);
                            }
                            else
                            {
                                item.SetBy(info);
                                View.UpdateItem(item.Id);
                            }
                        }
                    } catch (InvalidOperationException ex)
                    {
                        _msgBoxSvc.ShowError(ex.Message);
                    }
                }
            }
            SetCommandStatus();
        }

        /// <summary>
        /// Deletes the server records of the selected shared items. The row is removed as soon as
        /// the delete call returns, with no second lookup.
        /// </summary>
        [CommandHandler("DeleteDownloadItem")]
        public void DeleteDownloadItemCmd(object sender, EventArgs args)
        {
            List<ClientDownloadItem> selItems = View.SelectedDownloadItems;
            using (IProcessReporter reporter = _procReportSvc.CreateReporter(Resources.DeleteDownloadItem, selItems.Count))
            {
                foreach (ClientDownloadItem item in selItems)
                {
                    reporter.Next(String.Format("({0}) - {1}", item.MatId, item.MatName));
                    if (reporter.IsPendingCancel)
                    {
                        break;
                    }

                    try
                    {
                        if (item.ShareToOther && item.CanRemoveServerItem)
                        {
                            _downloadMgr.DeleteDownloadItem(item.Id);
                            View.RemoveItem(item.Id);
                        }
                    } catch (InvalidOperationException ex)
                    {
                        _msgBoxSvc.ShowError(ex.Message);
                    }
                }
            }
            SetCommandStatus();
        }

        /// <summary>
        /// Opens the first selected item's folder in Explorer. The command is enabled only when
        /// exactly one Done item is selected.
        /// </summary>
        [CommandHandler("OpenDownloadItemLocalFolder")]
        public void OpenDownloadItemLocalFolderCmd(object sender, EventArgs args)
        {
            List<ClientDownloadItem> selItems = View.SelectedDownloadItems;
            if (selItems.Count == 0)
            {
                return;
            }
            Process.Start("Explorer.exe", selItems[0].LocalFolder);
            SetCommandStatus();
        }

        /// <summary>
        /// The dialog opens at the first selected item's folder. A confirmed path becomes the
        /// default store folder even if no selected item may take it, and it is applied only to the
        /// items that allow it.
        /// </summary>
        [CommandHandler("SetDefaultDownloadLocalFolder")]
        public void SetDefaultDownloadLocalFolderCmd(object sender, EventArgs args)
        {
            List<ClientDownloadItem> selItems = View.SelectedDownloadItems;
            if (selItems.Count == 0)
            {
                return;
            }

            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = selItems[0].LocalFolder;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                _downloadSvc.StoreFolder = dialog.SelectedPath;

                foreach (ClientDownloadItem item in selItems)
                {
                    if(item.CanSetDefaultDownloadLocalFolder)
                    {
                        item.LocalFolder = dialog.SelectedPath;
                        View.UpdateItem(item.Id);
                    }
                }
            }
            SetCommandStatus();
        }

        /// <summary>
        /// Runs the same merge as the timer, on demand, with a wait cursor.
        /// </summary>
        [CommandHandler("RefreshDownloadItemList")]
        public void RefreshDownloadItemListCmd(object sender, EventArgs args)
        {
            Cursor.Current = Cursors.WaitCursor;
            RefreshTimerTick();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Sends each selected item's full local path to BinAddWithClipName, with the material name
        /// as the clip name. The command is enabled only when every selected item is Done.
        /// </summary>
        [CommandHandler("AddDownloadItemToEdiusBin")]
        public void AddDownloadItemToEdiusBinCmd(object sender, EventArgs args)
        {
            Cursor.Current = Cursors.WaitCursor;
            List<ClientDownloadItem> selItems = View.SelectedDownloadItems;
            if (selItems.Count == 0)
            {
                return;
            }
            foreach (ClientDownloadItem item in selItems)
            {
                EdiusSDK.EdiusCopyDataProvider.BinAddWithClipName(Path.Combine(item.LocalFolder, item.LocalFile), item.MatName);
            }
            SetCommandStatus();
            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs on the UI thread. It registers the item with the server using its material, in
        /// point, length, encode parameters and allowed users, and copies the returned record into
        /// the item before showing it. If the server refuses, the item is never added to the view.
        /// </summary>
        [EventSubscription("DownloadItemAdded", ThreadOption.UserInterface)]
        public void OnDownloadItemAdded(object sender, MamEventArgs<ClientDownloadItem> eventArgs)
        {
            try
            {
                ClientDownloadItem item = eventArgs.Data;
                IDownloadItemInfo info = _downloadMgr.AddDownload(item.MatId, item.InPoint, item.Length, item.EncodeParam, item.AllowUserList);
                item.SetBy(info);
                View.AddItem(eventArgs.Data);
            } catch (InvalidOperationException ex)
            {
                _msgBoxSvc.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the publishing thread. Config is saved before Stop, which blocks until the
        /// worker thread has ended.
        /// </summary>
        [EventSubscription("MamShellClosing", ThreadOption.Publisher)]
        public void OnShellForceClosing(object sender, EventArgs eventArgs)
        {
            SaveConfig();
            _downloadSvc.Stop();
        }

        #endregion

        #region IItemProvider

        /// <summary>
        /// Called from the worker thread. It returns null when nothing is waiting, and the worker
        /// then sleeps until Notify.
        /// </summary>
        ClientDownloadItem IItemProvider.Next()
        {
            return View.GetNextWaitingDownloadItem();
        }

        /// <summary>
        /// Called from the worker thread on state changes and on each change of whole percent.
        /// </summary>
        void IItemProvider.ItemUpdated(int itemId)
        {
            View.UpdateItem(itemId);
        }

        #endregion

        #region Config

        /// <summary>
        /// Restores the items and store folder saved under keys that end with the current user id.
        /// If AutoClearDownloadDays is positive, Done items older than that are dropped. For
        /// example, with 7 days, an item done 8.5 days ago is skipped. A value of 0 or less keeps
        /// everything.
        /// </summary>
        private void LoadConfig()
        {
            if (WorkItem.Services.Get<IStatePersistenceService>().Contains(WorkItem.ID))
            {
                List<ClientDownloadItem> itemList
                    = WorkItem.State[Constants.StateNames.DownloadItemDic + GlobalInfos.CurrentUserId] as List<ClientDownloadItem>;
                if (itemList != null)
                {
                    int clearDays = WorkItem.Services.Get<IOptionStoreService>().Options.AutoClearDownloadDays;
                    foreach (ClientDownloadItem item in itemList)
                    {
                        if (clearDays > 0
                            && item.LocalState == LocalDownloadState.Done)
                        {
                            TimeSpan time = DateTime.Now - item.DoneTime;
                            if (time.TotalDays > clearDays)
                            {
                                continue;
                            }
                        }

                        // Each restored item is passed through Reloaded before it is shown again.
                        item.Reloaded();
                        View.AddItem(item);
                    }
                }

                string folder = WorkItem.State[Constants.StateNames.DownloadPath + GlobalInfos.CurrentUserId] as string;
                // A saved folder that no longer exists is ignored, so the service keeps its
                // current default.
                if (folder != null && Directory.Exists(folder))
                {
                    _downloadSvc.StoreFolder = folder;
                }
            }
        }

        /// <summary>
        /// Writes the same two user-specific keys that LoadConfig reads, then persists the WorkItem
        /// state.
        /// </summary>
        private void SaveConfig()
        {
            WorkItem.State[Constants.StateNames.DownloadItemDic + GlobalInfos.CurrentUserId] = View.AllItems;
            WorkItem.State[Constants.StateNames.DownloadPath + GlobalInfos.CurrentUserId] = _downloadSvc.StoreFolder;
            WorkItem.Save();
        }
        #endregion
    }
}
