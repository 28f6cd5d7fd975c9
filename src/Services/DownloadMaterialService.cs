/*
 * Forwards download start, block reads and stop to a remote file store proxy, which
 * Activator.GetObject creates once from the server's file store address. StartDownload returns a
 * session id and puts the total size in its out parameter. Later Download and Stop calls use that
 * session id.
 */
using System;

using Microsoft.Practices.CompositeUI;

using Mam;
using Mam.Entity;
using Mam.Server;
using MamClient2.DownloadStation.Constants;
using MamClient2.Infrastructure.Interface;

namespace MamClient2.DownloadStation.Services
{
    [Service(typeof(IFileDownloadTransService), AddOnDemand=true)]
    public class DownloadMaterialService : IFileDownloadTransService
    {
        private IFileStore _fileServer;

        public DownloadMaterialService([ServiceDependency] IClientEntrance clientEntrance)
        {
            _fileServer = Activator.GetObject(typeof(IFileStore),
                clientEntrance.ServerHandle.FileStoreServerAddress) as IFileStore;
        }

        public string StartDownload(int downloadItemId, out long total)
        {
            return _fileServer.StartDownload(downloadItemId, out total);
        }

        public byte[] Download(string sessionId, int count)
        {
            return _fileServer.Download(sessionId, count);
        }

        public void Stop(string sessionId, WorkState state)
        {
            _fileServer.StopDownload(sessionId, state);
        }
    }
}
