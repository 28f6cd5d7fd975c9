namespace MamClient2.DownloadStation
{
    /// <summary>
    /// 选中多个文件时，代替播放器显示的视图接口
    /// </summary>
    public interface IMultiDownloadPlayerView
    {
    }
}
