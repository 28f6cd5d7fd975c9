using System.Collections.Generic;

using Microsoft.Practices.CompositeUI.SmartParts;

namespace MamClient2.DownloadStation
{
    /// <summary>
    /// 专为下载界面中下载列表控件而设的接口
    /// </summary>
    public interface IDownloadListView
    {
        /// <summary>
        /// 返回下一个需要下载的项目
        /// </summary>
        /// <returns></returns>
        ClientDownloadItem GetNextWaitingDownloadItem();

        /// <summary>
        /// 在下载队列中添加一个新的下载项
        /// </summary>
        /// <param name="item"></param>
        void AddItem(ClientDownloadItem item);

        /// <summary>
        /// 根据指定的素材 ID 号更新下载的状态
        /// </summary>
        /// <param name="itemId"></param>
        void UpdateItem(int itemId);
        /// <summary>
        /// 根据指定的素材 ID 号取对应的下载项目
        /// </summary>
        ClientDownloadItem GetById(int itemId);
        /// <summary>
        /// 根据素材 ID 号，删除一个下载项
        /// </summary>
        /// <param name="itemId"></param>
        void RemoveItem(int itemId);

        /// <summary>
        /// 返回当前在队列中选中的所有下载项目
        /// </summary>
        List<ClientDownloadItem> SelectedDownloadItems { get; }

        /// <summary>
        /// 返回全部项目
        /// </summary>
        List<ClientDownloadItem> AllItems { get; }
    }
}
