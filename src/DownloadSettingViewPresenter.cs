/*
 * Drives the download settings dialog for the list of ClientDownloadItem objects held in WorkItem
 * state under SettingDownloadMaterial. OnViewReady fills the view from that list. It then shows
 * either a player for a single encodable item, which it announces through MaterialSelected, or a
 * placeholder view. OK asks the player for its in and out points by raising query events, then
 * builds one set of allowed user IDs from the chosen users and roles. It writes folder, file name,
 * users and encode settings back into each item before closing. Every member that reads
 * ItemList[0] needs the list to hold at least one item.
 */
using System;
using System.Collections.Generic;
using MamClient2.CatalogueAuditPart;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI;
using Mam.Server;
using MamClient2.PlayerPart;
using Mam.Entity;
using Microsoft.Practices.ObjectBuilder;
using MamClient2.SearchFilterLib;
using MamClient2.Infrastructure.Interface;
using MamClient2.Infrastructure.Interface.Constants;
using Microsoft.Practices.CompositeUI.Commands;
using PlayerPart;


namespace MamClient2.DownloadStation
{
    public class DownloadSettingViewPresenter : Presenter<IDownloadSettingView>
    {
        // 改变允许外部设置上下点时所要发出的事件
        [EventPublication("PlayerMarkButtonVisibleChanged", PublicationScope.WorkItem)]
        public event EventHandler<EventArgs> PlayerMarkButtonVisibleChanged;
        /// <summary>
        /// Raised from OnViewReady with a MamEventArgs&lt;Material&gt; carrying the material
        /// fetched by the first item's MatId; WorkItem scope delivers it only to subscribers in
        /// this WorkItem.
        /// </summary>
        [EventPublication("MaterialSelected", PublicationScope.WorkItem)]
        public event EventHandler<EventArgs> MaterialSelected;
        /// <summary>
        /// Published under the topic MamShellClosing rather than its member name, and raised only
        /// when the single-item player was shown.
        /// </summary>
        [EventPublication("MamShellClosing", PublicationScope.WorkItem)]
        public event EventHandler<EventArgs> ShellForceClosing;
        /// <summary>
        /// Used as a request: a handler writes the current point into the
        /// MamEventArgs&lt;double&gt; it receives, and the Get method reads it back from Data
        /// afterwards.
        /// </summary>
        [EventPublication("QueryCurrentMediaOutPoint", PublicationScope.WorkItem)]
        public event EventHandler<EventArgs> QueryCurrentMediaOutPoint;
        [EventPublication("QueryCurrentMediaInPoint", PublicationScope.WorkItem)]
        public event EventHandler<EventArgs> QueryCurrentMediaInPoint;

        private IMessageBoxService _msgBoxSvc;
        [ServiceDependency]
        public IMessageBoxService MsgBoxSvc
        {
            set { _msgBoxSvc = value; }
        }

        /// <summary>
        /// Resolved from the IClientEntrance service on every access rather than cached, as are
        /// RunningParams and UserMgr.
        /// </summary>
        private IMaterialManager MatMgr
        {
            get { return WorkItem.Services.Get<IClientEntrance>().ServerHandle.MaterialManager; }
        }

        public Mam.MamServerRunningParams RunningParams
        {
            get { return WorkItem.Services.Get<IClientEntrance>().ServerHandle.RunningParams; }
        }

        private IUserManager UserMgr
        {
            get { return WorkItem.Services.Get<IClientEntrance>().ServerHandle.UserManager; }
        }

        private IDownloadThreadService _downloadSvc;
        [ServiceDependency]
        public IDownloadThreadService DownloadSvc
        {
            set { _downloadSvc = value; }
        }

        private List<ClientDownloadItem> ItemList
        {
            // The as cast yields null if the state entry holds another type; because the list
            // lives in shared WorkItem state, Clear in Cancel empties it for every reader.
            get { return WorkItem.State[Constants.StateNames.SettingDownloadMaterial] as List<ClientDownloadItem>; }
        }

        public bool ShowPlayer
        {
            // Only in this case does OK read in and out points from the player, since they
            // describe one media.
            get { return CanEncode && ItemList.Count == 1; }
        }

        public bool CanEncode
        {
            get
            {
                // Starts at index 1 and compares each MatType with the first item's; any mismatch
                // means no encoding, and a lone item skips the loop.
                for (int i = 1; i < ItemList.Count; i++)
                {
                    if (ItemList[i].MatType != ItemList[0].MatType)
                    {
                        return false;
                    }
                }

                // With all types equal, encoding is offered only when that shared type is HDV or
                // XDCAM.
                return ItemList[0].MatType == Mam.MaterialType.HDV || ItemList[0].MatType == Mam.MaterialType.XDCAM;
            }
        }

        private VSEncode.UILib.ContainerDisplayMode Mode
        {
            get
            {
                // Only the first item decides the mode, even when CanEncode is false because the
                // types differ.
                if (ItemList[0].MatType == Mam.MaterialType.HDV)
                {
                    return VSEncode.UILib.ContainerDisplayMode.HDVOnly;
                }
                else if (ItemList[0].MatType == Mam.MaterialType.XDCAM)
                {
                    return VSEncode.UILib.ContainerDisplayMode.XDCAMOnly;
                }
                else
                {
                    return VSEncode.UILib.ContainerDisplayMode.EncodeCreatorOnly;
                }
            }
        }

        public override void OnViewReady()
        {
            base.OnViewReady();
            View.Display(ItemList);
            View.EncodeSettingMode = Mode;
            // The folder and file name defaults come from the first item even when several items
            // are listed.
            View.LocalFolder = ItemList[0].LocalFolder;
            View.FileName = ItemList[0].FileName;
            View.ShowUsersAndRoles(UserMgr.Users, UserMgr.Roles); 

            // One encodable item gets a PlayerView and its material is announced; any other case
            // puts the MultiDownloadPlayerView placeholder in the same workspace.
            if (ShowPlayer)
            {
                PlayerView pview = WorkItem.SmartParts.AddNew<PlayerView>(); 
                WorkItem.Workspaces[Constants.WorkspaceNames.DownloadSettingPlayerWorkspace].Show(pview);
                FireMaterialSelected(new MamEventArgs<Material>(MatMgr.GetMaterial(ItemList[0].MatId)));
            }
            else
            {
                MultiDownloadPlayerView pview = WorkItem.SmartParts.AddNew<MultiDownloadPlayerView>();
                WorkItem.Workspaces[Constants.WorkspaceNames.DownloadSettingPlayerWorkspace].Show(pview); 
            }
        }

        public void OnCloseView()
        {
            // ShowPlayer is evaluated again here, so ItemList must still hold its items when this
            // runs.
            if (ShowPlayer)
            {
                FireShellForceClosing();
            }
            base.CloseView();
        }

        public void EnableEncode(bool enable)
        {
            // The mode is stored in shared state first, then the event is raised with null
            // arguments so subscribers see the new value when they handle it.
            WorkItem.State["PlayerPartMode"] = enable ? PlayerPartMode.EncodeInOut : PlayerPartMode.Normal;
            FirePlayerMarkButtonVisibleChanged(null);
        }

        public void Cancel()
        {
            // Closing must come before Clear, because OnCloseView evaluates ShowPlayer, which
            // indexes ItemList[0] and would throw on an empty list.
            this.OnCloseView(); 
            ItemList.Clear(); 
        }

        public void OK()
        {
            double clipStart = 0;
            double clipDuration = 0; 
            VSEncode.IEncodeParam encodeParam = null;

            // Without encoding, clipStart, clipDuration and encodeParam stay at 0, 0 and null, and
            // those values still go to SetEncodeParam.
            if (CanEncode && View.EncodeChecked)
            {
                //此处得到参数设置
                encodeParam = View.EncodeParam;

                if (ShowPlayer)
                {
                    //得到剪辑信息
                    clipStart = GetCurrentMediaInPoint();
                    // Example: in point 5 and out point 20 give start 5 and duration 15; an in
                    // point of 12.5 with out point 10 gives -2.5, which is clamped to 0.
                    clipDuration = GetCurrentMediaOutPoint() - clipStart;
                    if (clipDuration < 0)
                    {
                        clipDuration = 0;
                    }
                }
            }

            try
            {
                // Built once before the loop so every item receives the same set of user IDs.
                IEnumerable<int> allowUserList = this.GenerateAllowUserList();
                foreach (ClientDownloadItem item in ItemList)
                {
                    item.LocalFolder = View.LocalFolder;

                    // A typed file name overrides only when exactly one item is downloaded; with
                    // several items each keeps its own name.
                    if (ItemList.Count == 1 && !string.IsNullOrEmpty(View.FileName))
                    {
                        item.FileName = View.FileName;
                    }

                    // AddRange appends to whatever IDs the item already holds.
                    item.AllowUserList.AddRange(allowUserList); 
                    //设置补压参数，会进行参数检查
                    item.SetEncodeParam(clipStart, clipDuration, encodeParam);
                }
                // Reached only when every item was updated without an exception.
                _downloadSvc.StoreFolder = View.LocalFolder;
                this.OnCloseView(); 
            }
            catch (InvalidOperationException ex)
            {
                // An InvalidOperationException from SetEncodeParam leaves the dialog open and
                // shows the message; items updated before the failing one keep their new folder,
                // name, users and encode settings.
                this._msgBoxSvc.ShowError(ex.Message); 
            }
        }

        private IEnumerable<int> GenerateAllowUserList()
        {
            // The dictionary works as a set, so a user chosen both directly and through a role
            // appears once. Example: selecting user 1 and role 10, where users 1 and 3 list 10 in
            // RoleIdList, gives keys 1 and 3.
            Dictionary<int, bool> selectedUserDictionary = new Dictionary<int, bool>();
            //直接选中的用户
            foreach (MamUser user in View.SelectedUsers)
            {
                selectedUserDictionary[user.Id] = true;
            }

            //用户对应的角色
            IEnumerable<MamUser> users = UserMgr.Users;
            foreach (MamRole role in View.SelectedRoles)
            {
                foreach (MamUser user in users)
                {
                    if (user.RoleIdList.Contains(role.Id))
                    {
                        selectedUserDictionary[user.Id] = true;
                    }
                }
            }

            return selectedUserDictionary.Keys;
        }

        #region Fire Event

        protected virtual void FirePlayerMarkButtonVisibleChanged(EventArgs eventArgs)
        {
            if (PlayerMarkButtonVisibleChanged != null)
            {
                PlayerMarkButtonVisibleChanged(this, eventArgs);
            }
        }

        protected virtual void FireMaterialSelected(EventArgs eventArgs)
        {
            if (MaterialSelected != null)
            {
                MaterialSelected(this, eventArgs);
            }
        }

        protected virtual void FireShellForceClosing()
        {
            if (ShellForceClosing != null)
            {
                ShellForceClosing(this, null);
            }
        }

        private double GetCurrentMediaInPoint()
        {
            // Data starts at 0, so with no subscriber the in point is 0.
            MamEventArgs<double> args = new MamEventArgs<double>(0);

            if (QueryCurrentMediaInPoint != null)
            {
                QueryCurrentMediaInPoint(this, args);
            }
            return args.Data;
        }

        private double GetCurrentMediaOutPoint()
        {
            // As with the in point, no subscriber leaves the out point at 0.
            MamEventArgs<double> args = new MamEventArgs<double>(0);

            if (QueryCurrentMediaOutPoint != null)
            {
                QueryCurrentMediaOutPoint(this,args);
            }

            return args.Data;
        }

        #endregion
    }
}
