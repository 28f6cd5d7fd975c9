/*
 * Extends the shared name constants with keys for the download station. WorkspaceNames adds the
 * workspace of the download-settings player window, and StateNames adds state keys for the
 * material to download, the download item list and the download path. EventTopicNames adds no
 * topics of its own.
 */
using MamClient2.Infrastructure.Interface.Constants;

namespace MamClient2.DownloadStation.Constants
{
    public class WorkspaceNames : MamClient2.Infrastructure.Interface.Constants.WorkspaceNames
    {
        /// <summary>
        /// 客户端下载设置窗体workspace
        /// </summary>
        public const string DownloadSettingPlayerWorkspace = "DownloadSettingPlayerWorkspace";
    }


    public class EventTopicNames : MamClient2.Infrastructure.Interface.Constants.EventTopicNames
    {

    }



    /// <summary>
    /// Has no access modifier, so it is internal and only this assembly can use these state keys.
    /// </summary>
    class StateNames : MamClient2.Infrastructure.Interface.Constants.StateNames
    {

        /// <summary>
        /// 要下载的素材文件状态
        /// </summary>
        public const string SettingDownloadMaterial = "SettingDownloadMaterial";
        /// <summary>
        /// 下载项目列表状态
        /// </summary>
        public const string DownloadItemDic = "DownloadItemDic";
        /// <summary>
        /// 下载路径状态
        /// </summary>
        public const string DownloadPath = "DownloadPath";
    }
}
