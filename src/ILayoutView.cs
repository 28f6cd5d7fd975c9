namespace MamClient2.DownloadStation
{
    /// <summary>
    /// 下载站的布局视图接口
    /// </summary>
    public interface ILayoutView
    {
    }
}
