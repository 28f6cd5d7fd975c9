/*
 * Starts the real shell form with the download station against a server run in this process, then
 * drives it the way a user would. The first Station picks a free loopback port, loads the server
 * data from the data folder next to the binaries and serves it; later Stations reuse the static
 * URL and Data. Unless it is given a state folder from an earlier Station, each start deletes the
 * download items of users 1 and 2 on the server. Helpers find controls by type, pump the message
 * loop, select materials, run commands and answer the modal windows those commands open. Test
 * parallelization is turned off for the assembly, since every Station shares the one static server
 * and its data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using MamClient2.DownloadStation;
using MamClient2.Infrastructure.Interface;
using MamServerHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MamClient2.Tests
{
    /// <summary>
    /// The shell with the station loaded, as a user starts it, against the server run in this process.
    /// </summary>
    public sealed class Station : IDisposable
    {
        /// <summary>
        /// Null until the first Station starts the server; later Stations reuse that server and
        /// Data.
        /// </summary>
        private static string _serverUrl;
        /// <summary>
        /// The server's data, also used by tests that act on the server directly through
        /// DownloadManager.
        /// </summary>
        public static ServerData Data;

        /// <summary>
        /// Holds the downloads and, unless a state folder is passed in, the saved state. Dispose
        /// deletes it all.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "station-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every message sent to the message box service, in order.
        /// </summary>
        public readonly List<string> Errors = new List<string>();
        public Shell.ShellForm Shell;

        /// <summary>
        /// Without DownloadStation in the rights, no station is loaded, as the load tests show.
        /// </summary>
        public Station(string rights = "DownloadStation,Keep", string enableVSNet = "true", string stateFolder = null)
        {
            if (_serverUrl == null)
            {
                // Port 0 makes the system choose a free loopback port. The listener is stopped at
                // once so the server can bind that port.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                Data = ServerData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
                // Serve's base address plus the object name gives the remoting URL that
                // ClientEntrance reads from the MamServer setting.
                _serverUrl = Program.Serve("127.0.0.1", port, Data) + "MamServer";
            }
            // A state folder passed in means a restart, so the server items that the saved list
            // refers to must stay.
            if (stateFolder == null)
            {
                // A fresh start: no download items are left on the server from other tests.
                foreach (int user in new[] { 1, 2 })
                {
                    DownloadManager manager = new DownloadManager(Data, user);
                    manager.GetAllDownloadItemInfos().ForEach(i => manager.DeleteDownloadItem(i.Id));
                }
            }
            Directory.CreateDirectory(Folder);
            // ClientEntrance logs in with MamServer and UserName. The other keys set the rights,
            // the saved state, the auto clear days and the catalog command.
            NameValueCollection settings = new NameValueCollection();
            settings["MamServer"] = _serverUrl;
            settings["UserName"] = "admin";
            settings["Rights"] = rights;
            settings["StateFolder"] = stateFolder ?? Path.Combine(Folder, "state");
            settings["AutoClearDownloadDays"] = "7";
            settings["EnableVSNetCatalog"] = enableVSNet;
            Shell = new Shell.ShellForm(settings);
            // Errors go to the Errors list instead of a modal message box, which would block the
            // test until it was closed.
            Shell.RootWorkItem.Services.Add<IMessageBoxService>(new RecordingMessageBox(Errors));
            Shell.Show();
            // Lets the shell finish loading before the work item is looked up.
            Pump();
            if (WorkItem != null)
            {
                // Points the download thread at this Station's folder, so files from different
                // Stations never mix.
                WorkItem.Services.Get<IDownloadThreadService>().StoreFolder = Folder;
            }
        }

        public WorkItem WorkItem
        {
            // The station's work item is the root's first child, or null when the station was not
            // loaded.
            get { return Shell.RootWorkItem.WorkItems.FirstOrDefault(); }
        }

        public DownloadListView List
        {
            get { return Find<DownloadListView>(Shell).Single(); }
        }

        /// <summary>
        /// Walks the tree depth-first and lazily, yielding each control before its children. The
        /// cast goes through object because C# cannot cast a Control straight to an unconstrained
        /// T.
        /// </summary>
        public static IEnumerable<T> Find<T>(Control root)
        {
            foreach (Control c in root.Controls)
            {
                if (c is T)
                {
                    yield return (T)(object)c;
                }
                foreach (T found in Find<T>(c))
                {
                    yield return found;
                }
            }
        }

        /// <summary>
        /// Twenty rounds of message handling with 5 ms pauses, so that queued UI work, BeginInvoke
        /// calls and work marshalled from other threads are handled.
        /// </summary>
        public static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Pumps between checks so that UI-thread updates can make the condition true. The test
        /// fails after 20 seconds.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Pump();
            }
        }

        /// <summary>
        /// Selects the materials with these ids in the station's material list.
        /// </summary>
        public void SelectMats(params int[] ids)
        {
            // Waits until the list has rows. Each row's Tag is its Material, and every row not
            // named is deselected.
            ListView list = Find<ListView>(Find<MaterialListPart.MatListView>(Shell).Single()).Single();
            WaitFor(() => list.Items.Count > 0);
            foreach (ListViewItem item in list.Items)
            {
                item.Selected = ids.Contains(((Mam.Entity.Material)item.Tag).Id);
            }
            Pump();
        }

        /// <summary>
        /// Runs the command; what the modal window shows meanwhile is handed to onModal.
        /// </summary>
        public void Execute(string command, Action<Form> onModal = null)
        {
            // The command's window is shown modally and Execute does not return until it closes.
            // So the handler is queued with BeginInvoke to run inside the modal loop, where the
            // newest open form is that window.
            if (onModal != null)
            {
                Shell.BeginInvoke(new MethodInvoker(delegate
                {
                    onModal(Application.OpenForms.Cast<Form>().Last());
                }));
            }
            WorkItem.Commands[command].Execute();
            Pump();
        }

        /// <summary>
        /// The settings dialog's OK, after the given changes.
        /// </summary>
        public static Action<Form> Settings(Action<DownloadSettingView> change = null, string button = "确定")
        {
            // The default button is the dialog's OK. Passing the cancel text closes the dialog
            // without adding anything.
            return window =>
            {
                if (change != null)
                {
                    change(Find<DownloadSettingView>(window).Single());
                }
                Click(window, button);
            };
        }

        public static void Click(Control root, string text)
        {
            // Clicks the first button whose text matches. First throws when there is none.
            Find<Button>(root).First(b => b.Text == text).PerformClick();
        }

        /// <summary>
        /// Adds the selected materials to the download list through the settings dialog.
        /// </summary>
        public List<ClientDownloadItem> Add(string command, params int[] matIds)
        {
            SelectMats(matIds);
            Execute(command, Settings());
            return List.AllItems;
        }

        public void SelectAllItems()
        {
            Find<DevExpress.XtraGrid.GridControl>(List).Single().SelectAll();
            Pump();
        }

        /// <summary>
        /// Folder is deleted after the shell is disposed. A second Station that reads the first
        /// one's state folder must therefore be disposed before it, as nested using blocks ensure.
        /// </summary>
        public void Dispose()
        {
            Shell.Close();
            Shell.Dispose();
            Pump();
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Appends each error to the list it was given, the Station's Errors.
        /// </summary>
        private class RecordingMessageBox : IMessageBoxService
        {
            private readonly List<string> _errors;

            public RecordingMessageBox(List<string> errors)
            {
                _errors = errors;
            }

            public void ShowError(string message)
            {
                _errors.Add(message);
            }
        }
    }
}
