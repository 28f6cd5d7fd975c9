// Stand-in for the client shell's services: log-in to the server, the user's rights, message
// boxes, the progress reporter and the options.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using Mam;
using Mam.Server;
using MamClient2.Infrastructure.Interface;

namespace Shell
{
    /// <summary>
    /// Logs the user of the settings in to the server at the remoting address of the settings
    /// (see App.config).
    /// </summary>
    public class ClientEntrance : IClientEntrance
    {
        private readonly NameValueCollection _settings;

        public ClientEntrance(NameValueCollection settings)
        {
            _settings = settings;
            string userName = settings["UserName"];
            if (ChannelServices.GetChannel("tcp") == null)
            {
                ChannelServices.RegisterChannel(new TcpClientChannel(), false);
            }
            IMamServer server = (IMamServer)Activator.GetObject(typeof(IMamServer), settings["MamServer"]);
            ServerHandle = server.Login(userName);
            GlobalInfos.CurrentUserId = ServerHandle.UserManager.Users.First(u => u.Name == userName).Id;
        }

        public ServerHandle ServerHandle { get; private set; }

        public string GetAppSetting(string key, string defaultValue)
        {
            return _settings[key] ?? defaultValue;
        }
    }

    /// <summary>
    /// The rights named in the settings, in every folder.
    /// </summary>
    public class UserRightsService : IUserCanDoWhatService
    {
        private readonly List<string> _rights;

        public UserRightsService(string rights)
        {
            _rights = rights.Split(',').Select(r => r.Trim()).ToList();
        }

        public bool Can(UserRights right)
        {
            return _rights.Contains(right.ToString());
        }

        public bool Can(int folderId, UserRights right)
        {
            return Can(right);
        }
    }

    public class MessageBoxService : IMessageBoxService
    {
        public void ShowError(string message)
        {
            MessageBox.Show(message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    public class OptionStoreService : IOptionStoreService
    {
        public OptionStoreService(int autoClearDownloadDays)
        {
            Options = new ClientOptions { AutoClearDownloadDays = autoClearDownloadDays };
        }

        public ClientOptions Options { get; private set; }
    }

    public class ProcessReporterService : IProcessReporterService
    {
        public bool InProcessing { get; private set; }

        public IProcessReporter CreateReporter(string title, int count)
        {
            InProcessing = true;
            return new ProcessReporter(title, count, delegate { InProcessing = false; });
        }
    }

    /// <summary>
    /// A progress window with Cancel, shown while a batch runs.
    /// </summary>
    public class ProcessReporter : Form, IProcessReporter
    {
        private readonly Label _text = new Label();
        private readonly ProgressBar _progress = new ProgressBar();
        private readonly Action _ended;

        public ProcessReporter(string title, int count, Action ended)
        {
            _ended = ended;
            Text = title;
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 100);
            _text.SetBounds(12, 10, 336, 20);
            _progress.SetBounds(12, 34, 336, 20);
            _progress.Maximum = Math.Max(count, 1);
            Button cancel = new Button { Text = "取消" };
            cancel.SetBounds(273, 64, 75, 25);
            cancel.Click += delegate { IsPendingCancel = true; };
            Controls.AddRange(new Control[] { _text, _progress, cancel });
            Show();
        }

        public bool IsPendingCancel { get; private set; }

        public void Next(string text)
        {
            _text.Text = text;
            _progress.Value = Math.Min(_progress.Value + 1, _progress.Maximum);
            Application.DoEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _ended();
            }
            base.Dispose(disposing);
        }
    }
}
