using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Mam;
using Mam.Entity;
using Mam.Server;

namespace MamClient2.Infrastructure.Interface
{
    /// <summary>
    /// The client's entrance to the server, given by the shell after log-in.
    /// </summary>
    public interface IClientEntrance
    {
        ServerHandle ServerHandle { get; }
        string GetAppSetting(string key, string defaultValue);
    }

    public interface IUserCanDoWhatService
    {
        bool Can(UserRights right);
        bool Can(int folderId, UserRights right);
    }

    /// <summary>
    /// Extends the shell's menu and toolbar for one station.
    /// </summary>
    public interface IShellUIExtensionService
    {
        void AddTopMenu(string text);
        void AddToolBarSeparator();
        void AddSubmenuItemAndButton(string topMenuText, Command command, string text, Image image);
    }

    public interface IShellUIExtensionServiceProvider
    {
        IShellUIExtensionService CreateService(WorkItem stationWorkItem);
    }

    public interface IStationShell
    {
        /// <summary>
        /// Makes the station's page in the shell, with a workspace named by the station's title.
        /// </summary>
        void CreateWorkspace(string stationTitle);
    }

    /// <summary>
    /// A station's layout view, whose dock layout the station keeps between runs.
    /// </summary>
    public interface IStationView
    {
        TD.SandDock.SandDockManager SandDockMgr { get; }
    }

    public interface IMessageBoxService
    {
        void ShowError(string message);
    }

    public interface IProcessReporterService
    {
        /// <summary>
        /// True while a reporter made by CreateReporter is not disposed.
        /// </summary>
        bool InProcessing { get; }
        IProcessReporter CreateReporter(string title, int count);
    }

    public interface IProcessReporter : IDisposable
    {
        void Next(string text);
        bool IsPendingCancel { get; }
    }

    public interface IOptionStoreService
    {
        ClientOptions Options { get; }
    }

    public class ClientOptions
    {
        public int AutoClearDownloadDays { get; set; }
    }

    public class MamEventArgs<T> : EventArgs
    {
        public MamEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }

    /// <summary>
    /// Asks the stations for the commands of a material list's context menu: command name and text.
    /// </summary>
    public class MatListCommandEventArgs : EventArgs
    {
        private readonly Dictionary<string, string> _commands = new Dictionary<string, string>();

        public Dictionary<string, string> Commands
        {
            get { return _commands; }
        }
    }

    /// <summary>
    /// The selection of the material list with this tag.
    /// </summary>
    public class MatSelectionEventArgs : EventArgs
    {
        public MatSelectionEventArgs(string tag, List<Material> mats)
        {
            Tag = tag;
            Mats = mats;
        }

        public string Tag { get; private set; }
        public List<Material> Mats { get; private set; }
    }
}
