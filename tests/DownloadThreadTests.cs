/*
 * Runs the real DownloadThreadServiceImpl against this class, which acts as its item provider,
 * transfer service and client entrance, so the thread's failure paths meet scripted answers. Run
 * hands one enabled item to the service and polls until the item leaves Ready and Downloading. The
 * fields set before Run choose the script. _refusal makes StartDownload throw. _lost makes
 * Download throw at block _lostAtBlock and also makes Stop throw. With neither set, the second
 * block disables the item. xUnit builds a new instance for each test, so this state starts fresh
 * every time, and Dispose removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mam;
using Mam.Entity;
using Mam.Server;
using MamClient2.DownloadStation;
using MamClient2.DownloadStation.Services;
using MamClient2.Infrastructure.Interface;
using Xunit;

namespace MamClient2.Tests
{
    /// <summary>
    /// The download thread's paths that a live server does not easily take: a refusal at the
    /// start, a disable while the file streams and a server that goes away.
    /// </summary>
    public class DownloadThreadTests : IItemProvider, IFileDownloadTransService, IClientEntrance, IDisposable
    {
        /// <summary>
        /// A unique temporary folder for each instance, so one test's partial files never meet
        /// another's.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "thread-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Each WorkState passed to Stop, in call order.
        /// </summary>
        private readonly List<WorkState> _stops = new List<WorkState>();
        private ClientDownloadItem _item;
        private bool _given;
        /// <summary>
        /// Counts Download calls. It is raised before the comparison, so the first block is 1.
        /// </summary>
        private int _blocks;
        private Exception _refusal;
        private Exception _lost;
        /// <summary>
        /// Left at 0, no block ever matches, because the count starts at 1; the loss then shows
        /// only in Stop.
        /// </summary>
        private int _lostAtBlock;

        /// <summary>
        /// User 1 is made current so that it matches the item's allow list. The loop gives the
        /// thread ten seconds, checking every 10 ms.
        /// </summary>
        private void Run()
        {
            GlobalInfos.CurrentUserId = 1;
            _item = new ClientDownloadItem(new Material { Id = 2, Name = "clip" }, _folder, true);
            _item.SetBy(new DownloadItemInfo { Id = 5, MatId = 2, AllowUserList = new List<int> { 1 }, TargetMediaContainerName = "mxf" });
            _item.EnableLocalDownload();
            DownloadThreadServiceImpl service = new DownloadThreadServiceImpl(this, this);
            service.Init(this);
            service.Run();
            DateTime end = DateTime.Now.AddSeconds(10);
            while (_item.LocalState == LocalDownloadState.Ready || _item.LocalState == LocalDownloadState.Downloading)
            {
                Assert.True(DateTime.Now < end, "timed out");
                System.Threading.Thread.Sleep(10);
            }
            service.Stop();
        }

        /// <summary>
        /// StartDownload throws before any session exists. So the server's message must land on the
        /// item, and Stop must never be called.
        /// </summary>
        [Fact]
        public void RefusedStart_MarksTheItemWithTheServersMessage()
        {
            _refusal = new InvalidOperationException("文件不存在");
            Run();
            Assert.Equal(LocalDownloadState.Error, _item.LocalState);
            Assert.Equal("文件不存在", _item.ErrMsg);
            Assert.Empty(_stops);
        }

        /// <summary>
        /// With no loss and no refusal, the second block disables the item mid-stream. The thread
        /// must then end the session once with Fail, leave no partial file and put the item in
        /// None.
        /// </summary>
        [Fact]
        public void DisableWhileStreaming_DeletesThePartialFileAndEndsTheSession()
        {
            Run();
            Assert.Equal(LocalDownloadState.None, _item.LocalState);
            Assert.Equal(WorkState.Fail, Assert.Single(_stops));
            Assert.Empty(Directory.GetFiles(_folder));
        }

        /// <summary>
        /// With 2, the second Download throws. With 0, every block is read and the loss comes from
        /// Stop after the last block. Both must end in Error with the message.
        /// </summary>
        [Theory]
        [InlineData(2)]
        [InlineData(0)]
        public void LostServer_DuringARead_OrAfterTheLastBlock_MarksTheItem(int lostAtBlock)
        {
            _lost = new InvalidOperationException("连接断开");
            _lostAtBlock = lostAtBlock;
            Run();
            Assert.Equal(LocalDownloadState.Error, _item.LocalState);
            Assert.Equal("连接断开", _item.ErrMsg);
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// The item is handed out once; every later call returns null.
        /// </summary>
        ClientDownloadItem IItemProvider.Next()
        {
            bool first = !_given;
            _given = true;
            return first ? _item : null;
        }

        void IItemProvider.ItemUpdated(int itemId)
        {
        }

        /// <summary>
        /// Reports a fixed total of 3 × 65536 = 196608 bytes. The session id is only passed back to
        /// Download and Stop.
        /// </summary>
        string IFileDownloadTransService.StartDownload(int downloadItemId, out long total)
        {
            total = 3 * 65536;
            if (_refusal != null)
            {
                throw _refusal;
            }
            return "session";
        }

        /// <summary>
        /// Returns as many zero bytes as asked for, so the file size follows the thread's own block
        /// size.
        /// </summary>
        byte[] IFileDownloadTransService.Download(string sessionId, int count)
        {
            if (++_blocks == _lostAtBlock)
            {
                throw _lost;
            }
            // Only when no loss is scripted does the second block disable the item. The call comes
            // from inside the thread's own read, so the disable lands while the file is streaming.
            if (_blocks == 2 && _lost == null)
            {
                _item.DisableLocalDownload();
            }
            return new byte[count];
        }

        /// <summary>
        /// With a loss scripted, Stop throws as well, so ending the session also fails.
        /// </summary>
        void IFileDownloadTransService.Stop(string sessionId, WorkState state)
        {
            if (_lost != null)
            {
                throw _lost;
            }
            _stops.Add(state);
        }

        ServerHandle IClientEntrance.ServerHandle
        {
            get { return new ServerHandle(); }
        }

        /// <summary>
        /// Every setting falls back to the default the caller passes.
        /// </summary>
        string IClientEntrance.GetAppSetting(string key, string defaultValue)
        {
            return defaultValue;
        }
    }
}
