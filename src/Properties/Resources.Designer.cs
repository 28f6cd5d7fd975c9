//------------------------------------------------------------------------------
// 强类型资源类：Resources.resx 中每一项的访问器。
//------------------------------------------------------------------------------

namespace MamClient2.DownloadStation.Properties
{
    using System.Drawing;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("MamClient2.DownloadStation.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string AddToDownload { get { return ResourceManager.GetString("AddToDownload"); } }
        internal static string AddToDownloadWithAllAttachments { get { return ResourceManager.GetString("AddToDownloadWithAllAttachments"); } }
        internal static string AddToEdiusBin { get { return ResourceManager.GetString("AddToEdiusBin"); } }
        internal static string AddToTapelessDownload { get { return ResourceManager.GetString("AddToTapelessDownload"); } }
        internal static string Catalog { get { return ResourceManager.GetString("Catalog"); } }
        internal static string Delete { get { return ResourceManager.GetString("Delete"); } }
        internal static string DeleteDownloadItem { get { return ResourceManager.GetString("DeleteDownloadItem"); } }
        internal static string DeleteWithShare { get { return ResourceManager.GetString("DeleteWithShare"); } }
        internal static string DisableAllDownloadItem { get { return ResourceManager.GetString("DisableAllDownloadItem"); } }
        internal static string Download { get { return ResourceManager.GetString("Download"); } }
        internal static string DownloadDone { get { return ResourceManager.GetString("DownloadDone"); } }
        internal static string DownloadDone_PercentX { get { return ResourceManager.GetString("DownloadDone_PercentX"); } }
        internal static string DownloadErrorInPercentX { get { return ResourceManager.GetString("DownloadErrorInPercentX"); } }
        internal static string DownloadItemList { get { return ResourceManager.GetString("DownloadItemList"); } }
        internal static string DownloadingPercentX { get { return ResourceManager.GetString("DownloadingPercentX"); } }
        internal static string EnableAllDownloadItem { get { return ResourceManager.GetString("EnableAllDownloadItem"); } }
        internal static string EncodeError { get { return ResourceManager.GetString("EncodeError"); } }
        internal static string EncodeFormat { get { return ResourceManager.GetString("EncodeFormat"); } }
        internal static string EncodingPercentX_RemainTimeY { get { return ResourceManager.GetString("EncodingPercentX_RemainTimeY"); } }
        internal static string ErrMsg { get { return ResourceManager.GetString("ErrMsg"); } }
        internal static string LocalPath { get { return ResourceManager.GetString("LocalPath"); } }
        internal static string MatId { get { return ResourceManager.GetString("MatId"); } }
        internal static string MatInfo { get { return ResourceManager.GetString("MatInfo"); } }
        internal static string MatList { get { return ResourceManager.GetString("MatList"); } }
        internal static string MatName { get { return ResourceManager.GetString("MatName"); } }
        internal static string NotDownloaded { get { return ResourceManager.GetString("NotDownloaded"); } }
        internal static string OpenLocalPath { get { return ResourceManager.GetString("OpenLocalPath"); } }
        internal static string OperationLog { get { return ResourceManager.GetString("OperationLog"); } }
        internal static string Percent { get { return ResourceManager.GetString("Percent"); } }
        internal static string Player { get { return ResourceManager.GetString("Player"); } }
        internal static string RefreshDownloadItemList { get { return ResourceManager.GetString("RefreshDownloadItemList"); } }
        internal static string RemoveDownloadItem { get { return ResourceManager.GetString("RemoveDownloadItem"); } }
        internal static string SetLocalStorePath { get { return ResourceManager.GetString("SetLocalStorePath"); } }
        internal static string Share { get { return ResourceManager.GetString("Share"); } }
        internal static string Start { get { return ResourceManager.GetString("Start"); } }
        internal static string State { get { return ResourceManager.GetString("State"); } }
        internal static string Stop { get { return ResourceManager.GetString("Stop"); } }
        internal static string ViewVSNetCatalogs { get { return ResourceManager.GetString("ViewVSNetCatalogs"); } }
        internal static string WaitDownload { get { return ResourceManager.GetString("WaitDownload"); } }
        internal static string WaitEncode { get { return ResourceManager.GetString("WaitEncode"); } }
        internal static string YouChoosedMultiFiles { get { return ResourceManager.GetString("YouChoosedMultiFiles"); } }

        internal static Bitmap arrow_refresh { get { return (Bitmap)ResourceManager.GetObject("arrow_refresh"); } }
        internal static Bitmap control_play { get { return (Bitmap)ResourceManager.GetObject("control_play"); } }
        internal static Bitmap control_stop { get { return (Bitmap)ResourceManager.GetObject("control_stop"); } }
        internal static Bitmap page_white_put { get { return (Bitmap)ResourceManager.GetObject("page_white_put"); } }
        internal static Bitmap page_white_stack { get { return (Bitmap)ResourceManager.GetObject("page_white_stack"); } }
    }
}
