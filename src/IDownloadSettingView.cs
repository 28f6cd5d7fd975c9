/*
 * Declares the download-setting view contract: it displays a list of ClientDownloadItem and
 * returns the encode settings, local folder and file name, and chosen users and roles for the
 * caller to read back.
 */
using System.Collections.Generic;

using Microsoft.Practices.CompositeUI.SmartParts;

using Mam;
using Mam.Entity;
using VSEncode;
using VSEncode.UILib;

namespace MamClient2.DownloadStation
{
    public interface IDownloadSettingView
    {
        /// <summary>
        /// Receives the download items that the settings apply to.
        /// </summary>
        void Display(IList<ClientDownloadItem> matList);
        /// <summary>
        /// 返回高效设置，如果没有设置高效，则返回空
        /// </summary>
        IEncodeParam EncodeParam { get; }
        /// <summary>
        /// 返回表明是否已经设置高效
        /// </summary>
        bool EncodeChecked { get; }
        /// <summary>
        /// 设置为用户上次保存的高效模式
        /// </summary>
        ContainerDisplayMode EncodeSettingMode { get; set; }

        /// <summary>
        /// 本地下载的目录
        /// </summary>
        string LocalFolder { get; set; }
        /// <summary>
        /// 本地下载的文件名
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Supplies the users and roles from which SelectedUsers and SelectedRoles are read back.
        /// </summary>
        void ShowUsersAndRoles(IEnumerable<MamUser> users, IEnumerable<MamRole> roles);

        IList<MamUser> SelectedUsers { get; }
        IList<MamRole> SelectedRoles { get; }
    }
}
