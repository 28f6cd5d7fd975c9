// Stand-in for the media-asset server's shared library: the remoting interfaces and the objects Login hands out.
using System;
using System.Collections.Generic;
using Mam.Entity;
using VSEncode;

namespace Mam.Server
{
    public interface IMaterialManager
    {
        List<Material> GetMaterials(MaterialState state);
        Material GetMaterial(int matId);
        List<Material> GetMaterialAttachmentList(int matId);
        List<VSNetCatalog> GetVSNetCatalogs(int matId);
    }

    public interface IDownloadItemInfo
    {
        int Id { get; }
        int ParentMatId { get; }
        int MatId { get; }
        double InPoint { get; }
        double Length { get; }
        IEncodeParam EncodeParam { get; }
        List<int> AllowUserList { get; }
        DownloadItemState State { get; }
        int EncodePercent { get; }
        int EncodeRemainSeconds { get; }
        string EncodeErrMsg { get; }
        string EncoderName { get; }
        int UserId { get; }
        string TargetMediaContainerName { get; }
    }

    [Serializable]
    public class DownloadItemInfo : IDownloadItemInfo
    {
        public DownloadItemInfo()
        {
            AllowUserList = new List<int>();
        }

        public int Id { get; set; }
        public int ParentMatId { get; set; }
        public int MatId { get; set; }
        public double InPoint { get; set; }
        public double Length { get; set; }
        public IEncodeParam EncodeParam { get; set; }
        public List<int> AllowUserList { get; set; }
        public DownloadItemState State { get; set; }
        public int EncodePercent { get; set; }
        public int EncodeRemainSeconds { get; set; }
        public string EncodeErrMsg { get; set; }
        public string EncoderName { get; set; }
        public int UserId { get; set; }
        public string TargetMediaContainerName { get; set; }
    }

    public interface IDownloadManager
    {
        IDownloadItemInfo AddDownload(int matId, double inPoint, double length, IEncodeParam encodeParam, List<int> allowUserList);
        void RemoveDownloadItem(int id);
        void DeleteDownloadItem(int id);
        IDownloadItemInfo GetDownloadItem(int id);
        List<IDownloadItemInfo> GetAllDownloadItemInfos();
    }

    public interface IUserManager
    {
        List<MamUser> Users { get; }
        List<MamRole> Roles { get; }
    }

    public interface IFileStore
    {
        string StartDownload(int downloadItemId, out long total);
        byte[] Download(string sessionId, int count);
        void StopDownload(string sessionId, WorkState state);
    }

    [Serializable]
    public class ServerHandle
    {
        public IDownloadManager DownloadManager { get; set; }
        public IMaterialManager MaterialManager { get; set; }
        public IUserManager UserManager { get; set; }
        public MamServerRunningParams RunningParams { get; set; }
        public string FileStoreServerAddress { get; set; }
    }

    public interface IMamServer
    {
        ServerHandle Login(string userName);
    }
}
