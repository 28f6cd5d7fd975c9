/*
 * Drives the download station: it places the station's views in their workspaces, switches the
 * download commands on and off as the catalogued-material selection changes, and turns a selection
 * into download items that it announces through the global DownloadItemAdded event. A normal
 * download opens the download settings work item first, then publishes each material and, if
 * asked, every attachment. A tapeless download first pulls the material's DIRFILE.MAM attachment
 * into memory. It reads the main file and the file and root-directory pairs from that XML. It then
 * rebuilds the folder layout under the store folder before it publishes the items. Server access
 * goes through the material manager and the download thread service, both injected before use.
 */
using System;
using System.Collections.Generic;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;

using MamClient2.Infrastructure.Interface;
using MamClient2.DownloadStation.Properties;
using Mam;

using SrvModel = Mam.Server;
using Entity = Mam.Entity;
using Widget = DevExpress.XtraEditors;
using System.Xml;

using MamClient2.Infrastructure.Interface.Constants;
using System.IO;

namespace MamClient2.DownloadStation
{
    public class LayoutViewPresenter : StationPresenter<ILayoutView>
    {
        /// <summary>
        /// Published with global scope, so subscribers outside this work item also receive each new
        /// download item.
        /// </summary>
        [EventPublication("DownloadItemAdded", PublicationScope.Global)]
        public event EventHandler<MamEventArgs<ClientDownloadItem>> DownloadItemAdded;

        /// <summary>
        /// Taken from the injected client entrance's server handle; used for attachment and VSNet
        /// catalog lookups.
        /// </summary>
        SrvModel.IMaterialManager _matMgr;
        [ServiceDependency]
        public IClientEntrance ClientEntrance
        {
            set 
            {
                _matMgr = value.ServerHandle.MaterialManager;
            }
        }

        /// <summary>
        /// Gives the store folder, the download manager, the material download service and Notify,
        /// which runs after each batch of items is published.
        /// </summary>
        IDownloadThreadService _downloadSvc;
        [ServiceDependency]
        public IDownloadThreadService DownloadSvc
        {
            set
            {
                _downloadSvc = value;
            }
        }

        /// <summary>
        /// Checked for the Keep right on a material's folder before any download command is
        /// enabled.
        /// </summary>
        IUserCanDoWhatService _userCanDoWhatSvc;
        [ServiceDependency]
        public IUserCanDoWhatService UserCanDoWhatSvc
        {
            set
            {
                _userCanDoWhatSvc = value;
            }
        }
        /// <summary>
        /// Same service type as ClientEntrance, kept whole so app settings can be read when the
        /// context menu is built.
        /// </summary>
        IClientEntrance _clientEntranceService;
        [ServiceDependency]
        public IClientEntrance ClientEntranceService
        {
            set 
            {
                _clientEntranceService = value;
            }
        }

        /// <summary>
        /// The material list shows only Catalogued materials, through both its search alteration
        /// and its filter. It is tagged DownloadableMats, the tag that SetCommandStatus tests and
        /// that every handler passes to SelectedMatsOf. The layout is loaded after all views are
        /// placed. The four download commands start disabled until a selection enables them.
        /// </summary>
        public override void OnViewReady()
        {
            base.OnViewReady();

            ShowViewInWorkspace<MaterialDetailPart.MaterialView>("MaterialDetailPartWorkspace");
            ShowViewInWorkspace<FolderPart.FolderPartView>("FolderPartWorkspace");
            ShowViewInWorkspace<MaterialOperationHistoryPart.MatOpHistoryView>("CataAuditHistoryPartWorkspace");
            ShowViewInWorkspace<PlayerPart.PlayerView>("PlayerPartWorkpace");
            ShowViewInWorkspace<DownloadListView>("DownloadPartWorspace");
            ShowViewInWorkspace<CatalogueAuditPart.LayoutView>("CataloguePartWorkspace");
            MaterialListPart.MatListView mview = ShowViewInWorkspace<MaterialListPart.MatListView>("MaterialListPartWorkspace");
            mview.SearchAlter = new SearchFilterLib.FixedMatStateAlter(Mam.MaterialState.Catalogued, true);
            mview.MatFilter = new SearchFilterLib.MaterialStateFilter(Mam.MaterialState.Catalogued, true);
            mview.StringTag = PartNames.DownloadableMats;

            LayoutManager.LoadLayout();

            WorkItem.Commands["AddTodownload"].Status = CommandStatus.Disabled;
            WorkItem.Commands["AddTodownloadWithAllAttachments"].Status = CommandStatus.Disabled;
            WorkItem.Commands["AddToTapelessDownload"].Status = CommandStatus.Disabled;
            WorkItem.Commands["ViewVSNetCatalogs"].Status = CommandStatus.Disabled;
        }

        public void OnCloseView()
        {
            CloseView();
        }

        protected override string StationId
        {
            get { return StationTitles.DownloadStation; }
        }

        /// <summary>
        /// Only selection changes from the downloadable-materials list update the commands; any
        /// other tag leaves their status unchanged. The VSNet catalog command needs exactly one
        /// selected material, and tapeless download has its own stricter check.
        /// </summary>
        protected override void SetCommandStatus(string tag)
        {
            if (tag == PartNames.DownloadableMats)
            {
                List<Entity.Material> mats = SelectedMatsOf(tag);
                WorkItem.Commands["AddTodownload"].Status = CanDownload(mats) ? CommandStatus.Enabled : CommandStatus.Disabled;
                WorkItem.Commands["AddTodownloadWithAllAttachments"].Status = CanDownload(mats) ? CommandStatus.Enabled : CommandStatus.Disabled;
                WorkItem.Commands["AddToTapelessDownload"].Status = CanTapelessDownload(mats) ? CommandStatus.Enabled : CommandStatus.Disabled;
                WorkItem.Commands["ViewVSNetCatalogs"].Status = mats.Count == 1 ? CommandStatus.Enabled : CommandStatus.Disabled;
            }
        }

        [CommandHandler("AddTodownload")]
        public void AddToDownloadCmd(object sender, EventArgs args)
        {
            DownloadSelectedItems(false);
        }
        [CommandHandler("AddTodownloadWithAllAttachments")]
        public void AddToDownloadWithAllAttachmentsCmd(object sender, EventArgs args)
        {
            DownloadSelectedItems(true);
        }
        [CommandHandler("AddToTapelessDownload")]
        public void AddToTapelessDownloadCmd(object sender, EventArgs args)
        {
            DownloadTapelessItems();
        }

        /// <summary>
        /// Builds one item per selected material in the store folder and lets the settings
        /// controller act on the whole list before anything is published. An empty selection does
        /// nothing, not even Notify.
        /// </summary>
        private void DownloadSelectedItems(bool withAttachments)
        {
            List<ClientDownloadItem> dsItemList = new List<ClientDownloadItem>();
            foreach (Mam.Entity.Material m in SelectedMatsOf(PartNames.DownloadableMats))
                dsItemList.Add(new ClientDownloadItem(m, this._downloadSvc.StoreFolder, true));

            if (dsItemList.Count > 0)
            {
                // The list is handed over through the child work item's state, and the controller
                // runs synchronously. The child is terminated before the items, which the
                // controller may have changed (for example their LocalFolder), are published.
                ControlledWorkItem<DownloadSettingController> settingCmdItem = WorkItem.WorkItems.AddNew<ControlledWorkItem<DownloadSettingController>>();
                settingCmdItem.State[Constants.StateNames.SettingDownloadMaterial] = dsItemList;
                settingCmdItem.Controller.Run();
                settingCmdItem.Terminate();

                foreach (ClientDownloadItem dsItem in dsItemList)
                {
                    FireDownloadItemAdded(dsItem);
 
                    // Attachments are fetched per material from the server and go into the parent
                    // item's local folder. They skip the settings controller, so they take its
                    // folder but no other setting.
                    if (withAttachments)
                    {
                        foreach (Entity.Material m in _matMgr.GetMaterialAttachmentList(dsItem.MatId))
                        {
                            ClientDownloadItem item = new ClientDownloadItem(m, dsItem.LocalFolder, true);
                            FireDownloadItemAdded(item);
                        }
                    }
                }
                // Called once after all items and attachments of the batch are published.
                _downloadSvc.Notify();
            }
        }

        /// <summary>
        /// Downloads the directory structure file entirely into memory and parses it. It fills
        /// mainFile, listFiles and listRootDirs; the caller supplies the empty lists. Both success
        /// and user cancellation take the item back out of the download manager, so nothing of it
        /// is kept as a download. On any exception the transfer is stopped as failed, the item gets
        /// the error message and mainFile is null.
        /// </summary>
        private void DownloadDirStructFile(ClientDownloadItem dsItem, out string mainFile, List<string> listFiles, List<string> listRootDirs)
        {
            string state = null;
            try
            {
                long dataSize = 0;
                // The file is fetched in 64 KB pages. For example, 153600 bytes arrive as 65536,
                // 65536 and then the 22528 that remain.
                long pageSize = 64 * 1024;
                state = _downloadSvc.DownloadMatService.StartDownload(dsItem.Id, out dataSize);
                dsItem.StartDownload();
                using (MemoryStream ms = new MemoryStream((int)dataSize))
                {
                    long readPointer = 0;
                    while (readPointer < dataSize)
                    {
                        long toRead = (dataSize - readPointer) > pageSize ? pageSize : (dataSize - readPointer);
                        byte[] data = _downloadSvc.DownloadMatService.Download(state, (int)toRead);
                        ms.Write(data, 0, (int)toRead);

                        readPointer += toRead;
                    }
                    // Stays null unless a MainFile element is found, which is how the caller knows
                    // to skip this item.
                    mainFile = null;

                    ms.Position = 0;
                    int fileNumber = 0;
                    XmlTextReader reader = new XmlTextReader(ms);
                    // A null resolver keeps the reader from resolving external resources that the
                    // XML refers to.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "MainFile")
                            {
                                // Moves onto the element's text node, so Value is the element's
                                // content.
                                reader.Read();
                                mainFile = reader.Value;
                                continue;
                            }
                            else if (reader.Name == "FileNumber")
                            {
                                reader.Read();
                                fileNumber = XmlConvert.ToInt32(reader.Value);
                                continue;
                            }

                            // File and Dir elements are recognised only after FileNumber has been
                            // read, and only for indexes below it. With FileNumber 3, an element
                            // named Dir1 fails at i = 0 and matches at i = 1, so it is added to
                            // listRootDirs. Entries are appended in document order, not by index,
                            // so the caller's pairing of listFiles[i] with listRootDirs[i] depends
                            // on the XML listing them in matching order.
                            if (fileNumber > 0)
                            {
                                for (int i = 0; i < fileNumber; i++)
                                {
                                    string file = "File" + i.ToString();
                                    string dir = "Dir" + i.ToString();
                                    if (reader.Name == file)
                                    {
                                        reader.Read();
                                        listFiles.Add(reader.Value);
                                        break;
                                    }
                                    else if (reader.Name == dir)
                                    {
                                        reader.Read();
                                        listRootDirs.Add(reader.Value);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (state != null)
                    _downloadSvc.DownloadMatService.Stop(state, WorkState.Fail);
                dsItem.ErrorDownload(e.Message);
                mainFile = null;
                return;
            }
            // A LocalState of None after the transfer is treated as a user cancellation: the
            // server transfer is closed as failed instead of successful.
            if (dsItem.LocalState == LocalDownloadState.None)
            {
                _downloadSvc.DownloadMatService.Stop(state, WorkState.Fail);
                _downloadSvc.DownloadMgr.RemoveDownloadItem(dsItem.Id);
                dsItem.CancelDownload();
                return;
            }
            _downloadSvc.DownloadMatService.Stop(state, WorkState.Success);
            _downloadSvc.DownloadMgr.RemoveDownloadItem(dsItem.Id);
            dsItem.CancelDownload();
        }

        /// <summary>
        /// Every selected material must have a DIRFILE.MAM attachment. If any lacks one, the method
        /// returns at once, before the settings dialog, and nothing is queued.
        /// </summary>
        private void DownloadTapelessItems()
        {
            List<ClientDownloadItem> dsItemList = new List<ClientDownloadItem>();
            foreach (Mam.Entity.Material m in SelectedMatsOf(PartNames.DownloadableMats))
            {
                dsItemList.Add(new ClientDownloadItem(m, this._downloadSvc.StoreFolder, false));

                bool hasDirFile = false;
                foreach (Entity.Material attachment in _matMgr.GetMaterialAttachmentList(m.Id))
                {
                    // Exact, case-sensitive name match, the same as the checks in the loop further
                    // down.
                    if (string.Compare(attachment.Name, "DIRFILE.MAM") == 0)
                        hasDirFile = true;
                }
                if (!hasDirFile)
                    return;
            }

            if (dsItemList.Count > 0)
            {
                ControlledWorkItem<DownloadSettingController> settingCmdItem = WorkItem.WorkItems.AddNew<ControlledWorkItem<DownloadSettingController>>();
                settingCmdItem.State[Constants.StateNames.SettingDownloadMaterial] = dsItemList;
                settingCmdItem.Controller.Run();
                settingCmdItem.Terminate();

                foreach (ClientDownloadItem dsItem in dsItemList)
                {
                    string mainFile = null;
                    List<string> filelist = new List<string>();
                    List<string> dirList = new List<string>();
                    //main从目录结构文件中获得
                    foreach (Entity.Material attachment in _matMgr.GetMaterialAttachmentList(dsItem.MatId))
                    {
                        if (attachment.Name == "DIRFILE.MAM")
                        {
                            // The directory file is registered with the download manager only so
                            // it can be fetched. DownloadDirStructFile then removes it, and it is
                            // never published as a download item.
                            ClientDownloadItem item = new ClientDownloadItem(attachment, this._downloadSvc.StoreFolder, true);
                            SrvModel.IDownloadItemInfo result = this._downloadSvc.DownloadMgr.AddDownload(item.MatId, item.InPoint, item.Length, item.EncodeParam, item.AllowUserList);
                            item.SetBy(result);
                            DownloadDirStructFile(item, out mainFile, filelist, dirList);
                            break;
                        }
                    }
                    // If the directory file is missing, failed, was cancelled or has no MainFile,
                    // this material is skipped and the next one is tried.
                    if (mainFile == null)
                        continue;

                    //main所在的folder
                    string rootdir = null;
                    // Finds the root directory recorded next to the main file, pairing listFiles
                    // and listRootDirs by index.
                    for (int i = 0; i < filelist.Count; i++)
                    {
                        string file = filelist[i];
                        string dir = dirList[i];
                        if (file == mainFile)
                        {
                            rootdir = dir;
                            break;
                        }
                    }

                    if (rootdir == null)
                        continue;

                    // For example, main file D:\Proj\Clip\a.mxf with root D:\Proj gives mainDir
                    // D:\Proj\Clip and subDir \Clip. The item's folder becomes StoreFolder +
                    // "\Clip", so the relative layout is kept under the store folder. The prefix
                    // test ignores case.
                    string mainDir = Path.GetDirectoryName(mainFile);
                    if (mainDir.StartsWith(rootdir, StringComparison.OrdinalIgnoreCase))
                    {
                        string subDir = mainDir.Substring(rootdir.Length, mainDir.Length - rootdir.Length);
                        dsItem.LocalFolder = this._downloadSvc.StoreFolder + subDir;
                        FireDownloadItemAdded(dsItem);

                        // Each other attachment is placed by its SourceFile entry in the directory
                        // file, with the same root-stripping as the main file. Attachments not
                        // listed there, or not under their recorded root, are left out.
                        foreach (Entity.Material attachment in _matMgr.GetMaterialAttachmentList(dsItem.MatId))
                        {
                            if (attachment.Name != "DIRFILE.MAM")
                            {
                                string matRootDir = null;
                                string matDir = null;
                                for (int i = 0; i < filelist.Count; i++)
                                {
                                    if (filelist[i] == attachment.SourceFile)
                                    {
                                        matDir = filelist[i];
                                        matRootDir = dirList[i];
                                        break;
                                    }
                                }
                                if (matDir == null)
                                    continue;
                                string dir = Path.GetDirectoryName(matDir);
                                if (dir.StartsWith(matRootDir, StringComparison.OrdinalIgnoreCase))
                                {
                                    string relativeDir = dir.Substring(matRootDir.Length, dir.Length - matRootDir.Length);
                                    ClientDownloadItem item = new ClientDownloadItem(attachment, this._downloadSvc.StoreFolder + relativeDir, false);
                                    FireDownloadItemAdded(item);
                                }
                            }
                        }
                    }
                    // Called for each processed material, even when its main file was not under
                    // its root and nothing was published.
                    _downloadSvc.Notify();
                }
            }
        }

        /// <summary>
        /// An empty selection returns false. Any material without a source, or in a folder where
        /// the user lacks the Keep right, disables the command for the whole selection.
        /// </summary>
        private bool CanDownload(List<Entity.Material> selectedMats)
        {
            foreach (Entity.Material m in selectedMats)
            {
                if (!m.HasSource)
                    return false;
                if (!_userCanDoWhatSvc.Can(m.FolderId, Mam.UserRights.Keep))
                    return false;
            }
            return selectedMats.Count > 0;
        }
        /// <summary>
        /// Needs exactly one material that has a source, has the Keep right and has a DIRFILE.MAM
        /// attachment. The attachment check is a server call on every selection change.
        /// </summary>
        private bool CanTapelessDownload(List<Entity.Material> selectedMats)
        {
            if (selectedMats.Count != 1)
                return false;
            Entity.Material selected = selectedMats[0];
            if (!selected.HasSource)
                return false;
            if (!_userCanDoWhatSvc.Can(selected.FolderId, Mam.UserRights.Keep))
                return false;

            bool hasDirFile = false;
            foreach (Entity.Material attachment in _matMgr.GetMaterialAttachmentList(selected.Id))
            {
                if (string.Compare(attachment.Name, "DIRFILE.MAM") == 0)
                    hasDirFile = true;
            }
            if (!hasDirFile)
                return false;

            return true;
        }

        /// <summary>
        /// The catalogs go into a list stored under the CurrentVSNetCatalogs key of the work item's
        /// state. On later calls the same list is cleared and refilled, so any holder of it sees
        /// the new contents. A message box is shown when the material has none; otherwise the
        /// catalog view opens in the modal-window workspace.
        /// </summary>
        [CommandHandler("ViewVSNetCatalogs")]
        public void ViewVSNetCatalogsCmd(object sender, EventArgs args)
        {
            List<Entity.Material> selectedMat = SelectedMatsOf(PartNames.DownloadableMats);
            if (selectedMat.Count != 1)
                return;

            if (WorkItem.State["CurrentVSNetCatalogs"] == null)
                WorkItem.State["CurrentVSNetCatalogs"] = new List<Entity.VSNetCatalog>();
            else
                (WorkItem.State["CurrentVSNetCatalogs"] as List<Entity.VSNetCatalog>).Clear();

            foreach (Entity.Material m in selectedMat)
            {
                foreach (Entity.VSNetCatalog c in _matMgr.GetVSNetCatalogs(m.Id))
                {
                    (WorkItem.State["CurrentVSNetCatalogs"] as List<Entity.VSNetCatalog>).Add(c);
                }
            }

            if ((WorkItem.State["CurrentVSNetCatalogs"] as List<Entity.VSNetCatalog>).Count == 0)
            {
                Widget.XtraMessageBox.Show("该素材无VSNet编目！");
            }
            else
                ShowViewInWorkspace<VSNetCatalogPart.CatalogLayoutView>("ModalWindows");
        }

        [EventSubscription("RequireMaterialListContextMenuCommands", ThreadOption.UserInterface)]
        public void OnRequireMaterialListContextMenuCommands(object sender, MatListCommandEventArgs eventArgs)
        {
            eventArgs.Commands.Add("AddTodownload", Resources.AddToDownload);
            eventArgs.Commands.Add("AddTodownloadWithAllAttachments", Resources.AddToDownloadWithAllAttachments);
            eventArgs.Commands.Add("AddToTapelessDownload", Resources.AddToTapelessDownload);

            // The VSNet entry is offered only when the EnableVSNetCatalog setting equals "true",
            // ignoring case. A missing setting defaults to "false".
            if (string.Compare(_clientEntranceService.GetAppSetting("EnableVSNetCatalog", "false"), "true", true) == 0)
                eventArgs.Commands.Add("ViewVSNetCatalogs", Resources.ViewVSNetCatalogs);
        }

        /// <summary>
        /// Adds the Download menu and its toolbar buttons each time the station is activated. It
        /// uses the download commands and the enable-all, disable-all and refresh commands of the
        /// download list.
        /// </summary>
        [EventSubscription("MamStationActived", ThreadOption.UserInterface)]
        public void OnStationActived(object sender, EventArgs eventArgs)
        {
            // Menu...
            IShellUIExtensionService uiExtSVC = base.WorkItem.Services.Get<IShellUIExtensionService>();
            uiExtSVC.AddTopMenu(Resources.Download);
            uiExtSVC.AddToolBarSeparator();

            uiExtSVC.AddSubmenuItemAndButton(Resources.Download, WorkItem.Commands["AddTodownload"], Resources.AddToDownload, Resources.page_white_put);
            uiExtSVC.AddSubmenuItemAndButton(Resources.Download, WorkItem.Commands["AddTodownloadWithAllAttachments"], Resources.AddToDownloadWithAllAttachments, Resources.page_white_stack);
            uiExtSVC.AddToolBarSeparator();

            uiExtSVC.AddSubmenuItemAndButton(Resources.Download, WorkItem.Commands["EnableAllDownloadItem"], Resources.EnableAllDownloadItem, Resources.control_play);
            uiExtSVC.AddSubmenuItemAndButton(Resources.Download, WorkItem.Commands["DisableAllDownloadItem"], Resources.DisableAllDownloadItem, Resources.control_stop);
            uiExtSVC.AddSubmenuItemAndButton(Resources.Download, WorkItem.Commands["RefreshDownloadItemList"], Resources.RefreshDownloadItemList, Resources.arrow_refresh);
        }

        /// <summary>
        /// Raises DownloadItemAdded for one item; when nothing is subscribed the item is dropped
        /// silently.
        /// </summary>
        protected virtual void FireDownloadItemAdded(ClientDownloadItem item)
        {
            if (DownloadItemAdded != null)
            {
                DownloadItemAdded(this, new MamEventArgs<ClientDownloadItem>(item));
            }
        }
    }
}
