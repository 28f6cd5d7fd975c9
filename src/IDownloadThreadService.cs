using Mam;

namespace MamClient2.DownloadStation
{
    /// <summary>
    /// 下载任务项的提供接口
    /// </summary>
    public interface IItemProvider
    {
        /// <summary>
        /// 取下一个下载任务（并让其处于下载状态）
        /// </summary>
        /// <returns></returns>
        ClientDownloadItem Next();
        /// <summary>
        /// 当某个下载任务完毕后，被调用
        /// </summary>
        /// <param name="itemId"></param>
        void ItemUpdated(int itemId);
    }
    /// <summary>
    /// 素材文件下载服务
    /// </summary>
    public interface IFileDownloadTransService
    {
        /// <summary>
        /// 开始从服务器端下载一个素材文件
        /// </summary>
        /// <param name="downloadItemId"></param>
        string StartDownload(int downloadItemId, out long total);

        /// <summary>
        /// 按指定的字节数下载素材文件
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        byte[] Download(string sessionId, int count);
        /// <summary>
        /// 停止下载素材文件
        /// </summary>
        void Stop(string sessionId, WorkState state);
    }

    /// <summary>
    /// 下载线程的管理接口
    /// </summary>
    public interface IDownloadThreadService
    {
        /// <summary>
        /// 返回下载服务
        /// </summary>
        IFileDownloadTransService DownloadMatService { get; }
        /// <summary>
        /// 返回素材的元数据操作服务
        /// </summary>
        Mam.Server.IDownloadManager DownloadMgr { get; }

        /// <summary>
        /// 下载文件本地存储路径
        /// </summary>
        string StoreFolder { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="itemProvider"></param>
        void Init(IItemProvider itemProvider);

        /// <summary>
        /// 开始运行
        /// </summary>
        void Run();
        /// <summary>
        /// 停止运行
        /// </summary>
        void Stop();
        /// <summary>
        /// 通知有下载
        /// </summary>
        void Notify();
        /// <summary>
        /// 返回是否处于运行中，可供界面初始化下载按钮的文本及功能
        /// </summary>
        bool IsRunning { get; }
    }
}
