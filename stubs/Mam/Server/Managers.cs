// Stand-in for the media-asset server's remote objects: login, materials, users, download items and the file store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using Mam;
using Mam.Entity;
using Mam.Server;
using VSEncode;

namespace MamServerHost
{
    // Base of the objects handed out by reference: they live as long as the server, and their
    // ObjRef names the Mam.Server interface they implement, since clients cannot load this exe's
    // types (a Mono 6.8 client crashed on the first call through a proxy of an unknown class).
    public abstract class RemoteObject : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public override ObjRef CreateObjRef(Type requestedType)
        {
            ObjRef objRef = base.CreateObjRef(requestedType);
            objRef.TypeInfo.TypeName = GetType().GetInterfaces()[0].AssemblyQualifiedName;
            return objRef;
        }
    }

    public class MamServerImpl : RemoteObject, IMamServer
    {
        private readonly ServerData _data;
        private readonly string _fileStoreAddress;

        public MamServerImpl(ServerData data, string fileStoreAddress)
        {
            _data = data;
            _fileStoreAddress = fileStoreAddress;
        }

        public ServerHandle Login(string userName)
        {
            MamUser user = _data.Users.Find(u => u.Name == userName);
            if (user == null)
            {
                throw new InvalidOperationException("未知用户: " + userName);
            }
            Console.WriteLine("Login: {0} (id {1})", user.Name, user.Id);
            return new ServerHandle
            {
                DownloadManager = new DownloadManager(_data, user.Id),
                MaterialManager = new MaterialManager(_data),
                UserManager = new UserManager(_data),
                RunningParams = MamServerRunningParams.None,
                FileStoreServerAddress = _fileStoreAddress
            };
        }
    }

    public class MaterialManager : RemoteObject, IMaterialManager
    {
        private readonly ServerData _data;

        public MaterialManager(ServerData data)
        {
            _data = data;
        }

        public List<Material> GetMaterials(MaterialState state)
        {
            return _data.Materials.FindAll(m => m.ParentId == 0 && m.State == state).ConvertAll(m => m.ToMaterial());
        }

        public Material GetMaterial(int matId)
        {
            MaterialRow row = _data.FindMaterial(matId);
            return row == null ? null : row.ToMaterial();
        }

        public List<Material> GetMaterialAttachmentList(int matId)
        {
            return _data.Materials.FindAll(m => m.ParentId == matId).ConvertAll(m => m.ToMaterial());
        }

        public List<VSNetCatalog> GetVSNetCatalogs(int matId)
        {
            return _data.Catalogs.FindAll(c => c.MatId == matId);
        }
    }

    public class UserManager : RemoteObject, IUserManager
    {
        private readonly ServerData _data;

        public UserManager(ServerData data)
        {
            _data = data;
        }

        public List<MamUser> Users
        {
            get { return new List<MamUser>(_data.Users); }
        }

        public List<MamRole> Roles
        {
            get { return new List<MamRole>(_data.Roles); }
        }
    }

    // One user's view of the download items, which are kept server-wide.
    public class DownloadManager : RemoteObject, IDownloadManager
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<int, DownloadItemInfo> Items = new Dictionary<int, DownloadItemInfo>();
        private static int _lastId;

        private readonly ServerData _data;
        private readonly int _userId;

        public DownloadManager(ServerData data, int userId)
        {
            _data = data;
            _userId = userId;
        }

        // A copy of the item with this id, whoever may see it; null when gone.
        public static DownloadItemInfo Find(int id)
        {
            lock (Sync)
            {
                DownloadItemInfo item;
                return Items.TryGetValue(id, out item) ? Copy(item) : null;
            }
        }

        public IDownloadItemInfo AddDownload(int matId, double inPoint, double length, IEncodeParam encodeParam, List<int> allowUserList)
        {
            MaterialRow row = _data.FindMaterial(matId);
            if (row == null)
            {
                throw new InvalidOperationException("素材不存在: " + matId);
            }
            DownloadItemInfo item = new DownloadItemInfo
            {
                ParentMatId = row.ParentId,
                MatId = matId,
                InPoint = inPoint,
                Length = length,
                EncodeParam = encodeParam,
                State = DownloadItemState.Preparing,
                UserId = _userId,
                TargetMediaContainerName = Path.GetExtension(row.File ?? "").TrimStart('.')
            };
            if (allowUserList != null)
            {
                foreach (int userId in allowUserList)
                {
                    if (!item.AllowUserList.Contains(userId))
                    {
                        item.AllowUserList.Add(userId);
                    }
                }
            }
            if (!item.AllowUserList.Contains(_userId))
            {
                item.AllowUserList.Add(_userId);
            }
            lock (Sync)
            {
                item.Id = ++_lastId;
                Items.Add(item.Id, item);
                return Copy(item);
            }
        }

        // Takes this user off the item; an item that is already gone has nobody left to take off.
        public void RemoveDownloadItem(int id)
        {
            lock (Sync)
            {
                DownloadItemInfo item;
                if (!Items.TryGetValue(id, out item))
                {
                    return;
                }
                item.AllowUserList.Remove(_userId);
                if (item.AllowUserList.Count == 0)
                {
                    Items.Remove(id);
                }
            }
        }

        public void DeleteDownloadItem(int id)
        {
            lock (Sync)
            {
                Get(id);
                Items.Remove(id);
            }
        }

        public IDownloadItemInfo GetDownloadItem(int id)
        {
            lock (Sync)
            {
                DownloadItemInfo item;
                if (Items.TryGetValue(id, out item) && item.AllowUserList.Contains(_userId))
                {
                    return Copy(item);
                }
                return null;
            }
        }

        public List<IDownloadItemInfo> GetAllDownloadItemInfos()
        {
            List<IDownloadItemInfo> list = new List<IDownloadItemInfo>();
            lock (Sync)
            {
                foreach (DownloadItemInfo item in Items.Values)
                {
                    if (item.AllowUserList.Contains(_userId))
                    {
                        list.Add(Copy(item));
                    }
                }
            }
            list.Sort((a, b) => a.Id.CompareTo(b.Id));
            return list;
        }

        private static DownloadItemInfo Get(int id)
        {
            DownloadItemInfo item;
            if (!Items.TryGetValue(id, out item))
            {
                throw new InvalidOperationException("下载项不存在: " + id);
            }
            return item;
        }

        private static DownloadItemInfo Copy(DownloadItemInfo item)
        {
            return new DownloadItemInfo
            {
                Id = item.Id,
                ParentMatId = item.ParentMatId,
                MatId = item.MatId,
                InPoint = item.InPoint,
                Length = item.Length,
                EncodeParam = item.EncodeParam,
                AllowUserList = new List<int>(item.AllowUserList),
                State = item.State,
                EncodePercent = item.EncodePercent,
                EncodeRemainSeconds = item.EncodeRemainSeconds,
                EncodeErrMsg = item.EncodeErrMsg,
                EncoderName = item.EncoderName,
                UserId = item.UserId,
                TargetMediaContainerName = item.TargetMediaContainerName
            };
        }
    }

    public class FileStore : RemoteObject, IFileStore
    {
        private readonly ServerData _data;
        private readonly Dictionary<string, FileStream> _sessions = new Dictionary<string, FileStream>();

        public FileStore(ServerData data)
        {
            _data = data;
        }

        public string StartDownload(int downloadItemId, out long total)
        {
            DownloadItemInfo item = DownloadManager.Find(downloadItemId);
            if (item == null)
            {
                throw new InvalidOperationException("下载项不存在: " + downloadItemId);
            }
            MaterialRow row = _data.FindMaterial(item.MatId);
            string path = row == null ? null : _data.FilePathOf(row);
            if (path == null || !File.Exists(path))
            {
                throw new InvalidOperationException("素材 " + item.MatId + " 的文件不存在");
            }
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            string sessionId = Guid.NewGuid().ToString("N");
            lock (_sessions)
            {
                _sessions.Add(sessionId, stream);
            }
            total = stream.Length;
            return sessionId;
        }

        public byte[] Download(string sessionId, int count)
        {
            FileStream stream;
            lock (_sessions)
            {
                if (sessionId == null || !_sessions.TryGetValue(sessionId, out stream))
                {
                    throw new InvalidOperationException("下载会话不存在: " + sessionId);
                }
            }
            lock (stream)
            {
                byte[] buffer = new byte[Math.Max(0, count)];
                int done = 0;
                int read;
                while (done < buffer.Length && (read = stream.Read(buffer, done, buffer.Length - done)) > 0)
                {
                    done += read;
                }
                if (done < buffer.Length)
                {
                    Array.Resize(ref buffer, done);
                }
                return buffer;
            }
        }

        public void StopDownload(string sessionId, WorkState state)
        {
            FileStream stream;
            lock (_sessions)
            {
                if (sessionId == null || !_sessions.TryGetValue(sessionId, out stream))
                {
                    return;
                }
                _sessions.Remove(sessionId);
            }
            lock (stream)
            {
                stream.Dispose();
            }
        }
    }
}
