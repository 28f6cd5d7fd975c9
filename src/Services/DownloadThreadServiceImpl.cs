/*
 * Runs one background thread that takes waiting items from the provider and downloads each file in
 * 64 KiB blocks through the file transfer service. The thread sleeps on an auto-reset event when
 * no item is waiting. Notify wakes it, and Stop raises the exit flag, wakes it and joins it. The
 * exit flag and each item's LocalState are read after every block, so a shutdown or a reset item
 * ends the transfer early. After an early end the partial file is deleted and the session is
 * stopped as failed.
 */
using System;
using System.Threading;
using Microsoft.Practices.CompositeUI;
using Mam.Server;
using Mam;
using MamClient2.Infrastructure.Interface;
using System.IO;

namespace MamClient2.DownloadStation.Services
{
    [Service(typeof(IDownloadThreadService), AddOnDemand = true)]
    public class DownloadThreadServiceImpl : IDownloadThreadService
    {
        private IItemProvider _itemProvider;

        private bool _isRunning;
        private bool _exit;
        private Thread _thread;
        /// <summary>
        /// A Set that comes before WaitOne is remembered, so a Notify that arrives just after Next
        /// returned null is not lost.
        /// </summary>
        private AutoResetEvent _activeEvent = new AutoResetEvent(false);

        private IFileDownloadTransService _downloadMatService;
        private IDownloadManager _downloadMgr;
        /// <summary>
        /// Starts as the working directory at construction time, and the presenter replaces it from
        /// saved config or the folder dialog.
        /// </summary>
        private string _storeFolder = Environment.CurrentDirectory;

        public DownloadThreadServiceImpl([ServiceDependency] IFileDownloadTransService downloadSvc,
            [ServiceDependency] IClientEntrance clientEntr)
        {
            _downloadMatService = downloadSvc;
            _downloadMgr = clientEntr.ServerHandle.DownloadManager;
        }

        public IFileDownloadTransService DownloadMatService
        {
            get { return _downloadMatService; }
        }

        public IDownloadManager DownloadMgr
        {
            get { return _downloadMgr; }
        }

        public string StoreFolder
        {
            get { return _storeFolder; }
            set { _storeFolder = value; }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
        }

        public void Init(IItemProvider itemProvider)
        {
            _itemProvider = itemProvider;
        }

        /// <summary>
        /// Does nothing when the thread is not running.
        /// </summary>
        public void Notify()
        {
            if (_isRunning)
            {
                _activeEvent.Set();
            }
        }

        /// <summary>
        /// Does nothing while running. _exit is cleared here so the service can start again after
        /// Stop.
        /// </summary>
        public void Run()
        {
            if (!_isRunning)
            {
                _isRunning = true;
                _exit = false;
                _thread = new Thread(WorkLoop);
                _thread.Start();
            }
        }

        /// <summary>
        /// Setting _exit before signalling means a waiting loop wakes, sees the flag and returns. A
        /// transfer in progress ends after its current block. Join then blocks the caller until the
        /// thread is gone.
        /// </summary>
        public void Stop()
        {
            if (_isRunning)
            {
                _exit = true;
                _activeEvent.Set();
                if (_thread != null && _thread.IsAlive)
                {
                    _thread.Join();
                }
                _isRunning = false;
            }
        }

        private void WorkLoop()
        {
            while (!_exit)
            {
                ClientDownloadItem item = _itemProvider.Next();
                if (item == null)
                {
                    _activeEvent.WaitOne();
                    continue;
                }
                // Each item is downloaded in blocks of 65536 bytes.
                DownloadMaterial(item, 65536);
            }
        }

        /// <summary>
        /// Ends in one of three ways. If a start or transfer error occurs, the item is marked in
        /// error. If the loop ends early, the download is cancelled. If it completes, the session
        /// is stopped as successful and the item is finished from the server's refreshed record.
        /// </summary>
        private void DownloadMaterial(ClientDownloadItem item, long blockSize)
        {
            long fileSize = 0;
            string sessionId = null;
            string localFile = null;
            try
            {
                sessionId = _downloadMatService.StartDownload(item.Id, out fileSize);
                item.StartDownload();
                _itemProvider.ItemUpdated(item.Id);
                localFile = GenerateLocalFileName(item);
                DownloadFile(item, sessionId, fileSize, blockSize, localFile);
            }
            catch (Exception ex)
            {
                // The session is stopped only if StartDownload returned one. A failure before that
                // only marks the item, and so does a stop that fails because the server is gone.
                if (sessionId != null)
                {
                    try
                    {
                        _downloadMatService.Stop(sessionId, WorkState.Fail);
                    }
                    catch (Exception)
                    {
                    }
                }
                item.ErrorDownload(ex.Message);
                _itemProvider.ItemUpdated(item.Id);
                return;
            }
            // The loop broke early because of shutdown or because the item was set back to None,
            // so the partial file is deleted and the session is ended as failed.
            if (_exit || item.LocalState == LocalDownloadState.None)
            {
                File.Delete(localFile);
                try
                {
                    _downloadMatService.Stop(sessionId, WorkState.Fail);
                }
                catch (Exception)
                {
                }
                item.CancelDownload();
                _itemProvider.ItemUpdated(item.Id);
                return;
            }
            // The server record is removed and then fetched again, so SetBy may get null before
            // FinishDownload records the local file.
            try
            {
                _downloadMatService.Stop(sessionId, WorkState.Success);
                _downloadMgr.RemoveDownloadItem(item.Id);
                item.SetBy(_downloadMgr.GetDownloadItem(item.Id));
                item.FinishDownload(localFile);
            }
            catch (Exception ex)
            {
                // The server could not take the finished download, so the item is not done.
                item.ErrorDownload(ex.Message);
            }
            _itemProvider.ItemUpdated(item.Id);
        }

        /// <summary>
        /// For example, with ParentMatId 0, LocalFile "clip" and FileExt "mxf", the name is
        /// clip.mxf. If that exists, clip.001.mxf is tried next, then clip.002.mxf. Child items
        /// first try LocalFile unchanged, but their numbered names also get the extension.
        /// </summary>
        private string GenerateLocalFileName(ClientDownloadItem item)
        {
            string localFile;
            if (item.ParentMatId == 0)
            {
                localFile = item.LocalFile + "." + item.FileExt;
            }
            else
            {
                localFile = item.LocalFile;
            }

            int index = 1;
            while (File.Exists(localFile))
            {
                localFile = item.LocalFile + "." + index.ToString("D3") + "." + item.FileExt;
                index += 1;
            }
            return localFile;
        }

        private void DownloadFile(ClientDownloadItem item, string sessionId, long fileSize, long blockSize, string localFile)
        {
            string localFolder = Path.GetDirectoryName(localFile);
            if (!Directory.Exists(localFolder))
            {
                Directory.CreateDirectory(localFolder);
            }
            // FileMode.Create truncates an existing file, but the generated name is one that did
            // not exist when it was checked.
            using (FileStream stream = new FileStream(localFile, FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                // Each block is the smaller of blockSize and the bytes left. For example, 150000
                // bytes are read as 65536, 65536 and 18928. With a size of 0 the loop never runs,
                // so there is no division by zero below.
                long total = 0;
                // 开始下载
                while (total < fileSize)
                {
                    // 计算本次下载字节数
                    long count = fileSize - total > blockSize ? blockSize : fileSize - total;
                    // 下载内容
                    byte[] dataBuf = _downloadMatService.Download(sessionId, (int)count);
                    // 写入文件
                    stream.Write(dataBuf, 0, (int)count);
                    // 更新统计和进度信息
                    total += count;
                    // Integer percent, so 65536 of 150000 gives 43, and the view is told only when
                    // that whole number changes.
                    int percent = (int)(total * 100 / fileSize);
                    if (percent != item.Percent)
                    {
                        item.Percent = percent;
                        _itemProvider.ItemUpdated(item.Id);
                    }

                    // Checked after each block, so a stop or reset takes effect within one block.
                    if (_exit || item.LocalState == LocalDownloadState.None)
                    {
                        break;
                    }
                }
            }
        }
    }
}
