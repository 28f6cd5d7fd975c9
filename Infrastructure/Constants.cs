/*
 * Holds the string keys that parts of the client share: event topic names the broker matches by
 * exact text, the download station's title, a part name, and a flag value cast to the server's
 * running parameters.
 */
namespace MamClient2.Infrastructure.Interface.Constants
{
    public class CommandNames
    {
    }

    public class WorkspaceNames
    {
    }

    /// <summary>
    /// StationPresenter subscribes to the first two topics. A selection change refreshes command
    /// status, and shell closing saves the dock layout.
    /// </summary>
    public class EventTopicNames
    {
        public const string MatListSelectionChanged = "MatListSelectionChanged";
        public const string MamShellClosing = "MamShellClosing";
        public const string MamStationActived = "MamStationActived";
    }

    public class StateNames
    {
    }

    public class UIExtensionSiteNames
    {
    }

    public static class StationTitles
    {
        public const string DownloadStation = "下载站";
    }

    public static class PartNames
    {
        public const string DownloadableMats = "DownloadableMats";
    }

    public static class SupplyDownloadItemRunningFlags
    {
        /// <summary>
        /// Set in the server's running parameters when the client works without a server connection.
        /// </summary>
        public const Mam.MamServerRunningParams NoMamServerConnect = (Mam.MamServerRunningParams)0x1;
    }
}
