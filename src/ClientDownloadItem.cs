/*
 * Combines a material and an optional server download item into one client-side record that also
 * tracks local download state, progress, completion time, error text, local folder and file name.
 * Both constructors copy material fields and can build a file name from ids and the material name.
 * SetBy copies server fields and keeps a reference to the server item, which the display
 * properties check first, so server encode states take priority over local ones. The Can...
 * properties gate EnableLocalDownload and DisableLocalDownload, while StartDownload,
 * FinishDownload, CancelDownload and ErrorDownload move the local state.
 */
namespace MamClient2.DownloadStation
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using Mam.Server;
    using VSEncode;
    using Mam.Entity;
    using Mam;
    using MamClient2.DownloadStation.Properties;

    /// <summary>
    /// 标识下载内容的当前的状态。
    /// </summary>
    public enum LocalDownloadState
    {
        /// <summary>
        /// 本地下载暂不可用
        /// </summary>
        None,
        /// <summary>
        /// 本地已经可以下载，等待下载
        /// </summary>
        Ready,
        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,
        /// <summary>
        /// 下载完毕
        /// </summary>
        Done,
        /// <summary>
        /// 下载出错
        /// </summary>
        Error
    }

    /// <summary>
    /// 专为下载器而使用的下载项，它除了包含服务端提供的数据外，还包含了本地下载时相关的一些下载状态和参数。
    /// </summary>
    [Serializable]
    public class ClientDownloadItem
    {
        /// <summary>
        /// Stays 0 for an item built only from a material; SetBy replaces it with the server item's
        /// id.
        /// </summary>
        private int _id;        // 服务端的下载 id
        /// <summary>
        /// Copied from the material or, through SetBy, from the server item; a value of 0 is read
        /// as "not an attachment".
        /// </summary>
        private int _parentMatId;
        private int _matId;
        private MaterialType _matType;  // 素材类型
        private string _matName = "";   // 素材名称
        /// <summary>
        /// Starts as None, the enum default, until EnableLocalDownload moves it to Ready.
        /// </summary>
        private LocalDownloadState _localState; // 本地下载状态
        /// <summary>
        /// Local transfer progress only; the Percent getter returns it only when the server item is
        /// not Encoding or EncodeError.
        /// </summary>
        private int _percent;
        /// <summary>
        /// Keeps DateTime.MaxValue until FinishDownload stamps DateTime.Now.
        /// </summary>
        private DateTime _doneTime = DateTime.MaxValue;
        private string _errMsg = "";
        private string _localFolder = "";    // 本地目录, 如果为空，则表示不被允许本地下载
        private string _fileName = "";  // 本地文件名
        /// <summary>
        /// Both this and _length use 0 to mean "not set"; SetEncodeParam adds a file name suffix
        /// only for values above 0.
        /// </summary>
        private double _inPoint;
        private double _length;
        private IEncodeParam _encodeParam;
        /// <summary>
        /// Null when the item is not on the server; every getter that reads it checks for null
        /// first.
        /// </summary>
        private IDownloadItemInfo _serverItem;
        /// <summary>
        /// The same list instance is handed out by AllowUserList; SetBy refills it in place rather
        /// than replacing it.
        /// </summary>
        private List<int> _allowUserList = new List<int>();

        /// <summary>
        /// 从服务端传来的数据对象构造一个下载信息
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="localPath"></param>
        /// <param name="genFileName"></param>
        public ClientDownloadItem(Material mat, string localPath, bool genFileName)
        {
            _id = 0;   // 尚未下载的为0
            _parentMatId = mat.ParentMatId;
            _matId = mat.Id;
            _matType = mat.Type;
            _matName = mat.Name;
            _localFolder = localPath;   // 尚未下载的可用下载，其本地下载路径为用户上次下载的路径
            // createLocalFileName reads _matId and _matName, so these must be assigned before this
            // line; without genFileName the material name is used unchanged.
            if (genFileName) _fileName = createLocalFileName(mat.ParentMatId);
            else _fileName = mat.Name;
        }

        /// <summary>
        /// Each character that is not valid in a file name becomes '_'. Example: matId 7 with no
        /// parent gives "(7)-name"; attachment 7 of parent 3 gives "(3)-附件7-name".
        /// </summary>
        private string createLocalFileName(int parentMatId)
        {
            // Splitting on every invalid character and rejoining with '_' replaces each one
            // separately, e.g. on Windows "a<>b" becomes "a__b".
            if (parentMatId == 0) return string.Format("({0})-{1}", _matId, string.Join("_", _matName.Split(Path.GetInvalidFileNameChars())));
            // Attachments get the parent id in the parentheses, followed by their own material id.
            return string.Format("({0})-附件{1}-{2}", parentMatId, _matId, string.Join("_", _matName.Split(Path.GetInvalidFileNameChars())));
        }

        /// <summary>
        /// 从服务端的下载项、素材对象、本地下载路径来构造一个下载项
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="svrItem"></param>
        /// <param name="localPath"></param>
        /// <param name="genFileName"></param>
        public ClientDownloadItem(Material mat, IDownloadItemInfo svrItem, string localPath, bool genFileName)
        {
            // SetBy runs first because it supplies _matId, which createLocalFileName needs. If
            // svrItem is null it copies nothing, so _id and _matId stay 0 and a generated name
            // reads "(0)-name" or "(p)-附件0-name".
            SetBy(svrItem);
            _matType = mat.Type;
            _matName = mat.Name;
            _localFolder = localPath;
            if(genFileName) _fileName = createLocalFileName(mat.ParentMatId);
            else _fileName = mat.Name;
        }

        /// <summary>
        /// 设置服务端下载项
        /// </summary>
        /// <param name="svrItem"></param>
        public void SetBy(IDownloadItemInfo svrItem)
        {
            // The reference is replaced even with null. That returns the display properties to
            // local-only state, while the ids and encode settings copied earlier stay in place.
            _serverItem = svrItem;
            if (svrItem != null)
            {
                _id = svrItem.Id;
                _parentMatId = svrItem.ParentMatId;
                _matId = svrItem.MatId;
                _inPoint = svrItem.InPoint;
                _length = svrItem.Length;
                _encodeParam = svrItem.EncodeParam;
                // Clearing and refilling keeps the list instance that callers may already hold
                // from AllowUserList.
                _allowUserList.Clear();
                _allowUserList.AddRange(svrItem.AllowUserList);
            }
        }
        /// <summary>
        /// 收到来自服务器的重载下载的通知。
        /// 如果未下载完，则要清空原先的下载状态数据
        /// </summary>
        public void Reloaded()
        {
            // A finished item keeps its 100 percent and Done state. Any other item drops back to
            // None and must be enabled again before CanBeDownload can be true.
            if (_localState != LocalDownloadState.Done)
            {
                _percent = 0;
                _localState = LocalDownloadState.None;
            }
        }
        #region 利于UI显示的准备数据
        /// <summary>
        /// 只给下载列表的第一列使用的图标索引，第一列为下载进度图标，只有全部五个种状态的，具体参考 DownloadListView 
        /// <para>0 - 非本地下载项 </para>
        /// <para>1 - 可本地下载 </para>
        /// <para>2 - 下载中 </para>
        /// <para>3 - 本地下载完毕 </para>
        /// <para>4 - 下载服务器处理中(Mam下载器专有状态)</para>
        /// </summary>
        public int LocalStateImageIdx
        {
            get
            {
                //  4 - 下载服务器处理中(Mam下载器专有状态)
                if(_serverItem != null && _serverItem.State == DownloadItemState.EncodeError)
                    return 4;

                // Otherwise the enum value is the icon index: None 0, Ready 1, Downloading 2, Done
                // 3, Error 4.
                return (int)_localState;
            }
        }
        /// <summary>
        /// 要显示的百分比文本
        /// </summary>
        public string PercentText
        {
            get
            {
                if (_serverItem != null)
                {
                    // 高效器进度显示要优先于本地下载状态，因为高效后的文件必须完全下载完后才能继续下载，就失去了意义，因此这种情况下高效起来的目标文件必需在服务器上被下载完后才高效，
                    // 因此，编码阶段的进度百分比就成了唯一信息。
                    switch (_serverItem.State)
                    {
                        // 高效器进度显示要优先于本地下载状态，因为高效后的文件必须完全下载完后才能继续下载，就失去了意义，因此这种情况下高效起来的目标文件必需在服务器上被下载完后才高效，
                        // 因此，编码阶段的进度百分比就成了唯一信息。
                        case DownloadItemState.Encoding:
                            // The remaining encode seconds are turned into readable text by
                            // TimeEstimator; any server state not listed here falls through to the
                            // local state switch.
                            return string.Format(Resources.EncodingPercentX_RemainTimeY,
                                _serverItem.EncodePercent,
                                TimeEstimator.ToReadableTimeString(_serverItem.EncodeRemainSeconds));
                        case DownloadItemState.EncodeError:
                            return Resources.EncodeError;
                        case DownloadItemState.Waiting:
                            return Resources.WaitEncode;
                    }
                }
                // 接着再判断本地下载
                switch (_localState)
                {
                    // This point is reached when there is no server item or its state is not
                    // Encoding, EncodeError or Waiting; None and Ready go to the default branch.
                    case LocalDownloadState.Downloading:
                        return string.Format(Resources.DownloadingPercentX, _percent);
                    case LocalDownloadState.Error:
                        return string.Format(Resources.DownloadErrorInPercentX, _percent);
                    case LocalDownloadState.Done:
                        return string.Format(Resources.DownloadDone_PercentX, _percent);
                    default:
                        // 如果处于支持高效下载（而非TS1服务器），下载队列处于下载前处理阶段，则显示一个状态提示信息
                        if (_serverItem != null && _serverItem.State == DownloadItemState.Preparing)
                            return Resources.WaitDownload;
                        // Without a server item in Preparing, None and Ready show no text.
                        return string.Empty;
                }
            }
        } // PercentText
        /// <summary>
        /// 返回出错信息
        /// </summary>
        public string ErrMsg
        {
            get
            {
                // A local download error takes priority over the server's encode error message.
                if (_localState == LocalDownloadState.Error) return _errMsg;
                if(_serverItem != null && _serverItem.State == DownloadItemState.EncodeError)
                    return _serverItem.EncodeErrMsg;
                return string.Empty;
            }
        }
        /// <summary>
        /// 要显示的进度百分比
        /// </summary>
        public int Percent
        {
            get
            {
                if (_serverItem != null)
                {
                    // 果处于支持高效下载（而非TS1服务器），如果高效器正在对它进行的高效操作，则显示高效操作进度
                    if (_serverItem.State == DownloadItemState.Encoding ||
                        _serverItem.State == DownloadItemState.EncodeError)
                        return _serverItem.EncodePercent;
                }
                // 最后就只能是显示本地下载进度了
                return _percent;
            }
            // The setter writes only the local value, so while the server item is Encoding or
            // EncodeError the getter keeps returning EncodePercent instead.
            set { _percent = value; }
        }
        /// <summary>
        /// 本地下载的路径
        /// </summary>
        public string LocalFolder
        {
            get { return _localFolder; }
            set { _localFolder = value; }
        }
        /// <summary>
        /// 本地下载的完整路径
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            // Trim removes invalid path characters only at the start and end of the value;
            // characters inside the name are kept.
            set { _fileName = value.Trim(Path.GetInvalidPathChars()); }
        }
        #endregion

        #region 与服务端相同的属性以及与本地下载相关的属性
        /// <summary>
        /// 返回下载的 id，如果未下载，则为 0
        /// </summary>
        public int Id
        {
            get { return _id; }
        }
        /// <summary>
        /// 返回上级素材 id，如果不是附件，则为 0
        /// </summary>
        public int ParentMatId
        {
            get { return _parentMatId; }
        }

        /// <summary>
        /// 返回素材的 id
        /// </summary>
        public int MatId
        {
            get { return _matId; }
        }

        /// <summary>
        /// 返回素材的类型
        /// </summary>
        public MaterialType MatType
        {
            get { return _matType; }
        }

        /// <summary>
        /// 如果是附件，则返回准备下载的附件名称
        /// </summary>
        public string MatName
        {
            get { return _matName; }
        }

        /// <summary>
        /// 返回本地下载的状态
        /// </summary>
        public LocalDownloadState LocalState
        {
            get { return _localState; }
        }

        /// <summary>
        /// 对于准备下载的素材，返回的文件名扩展名可能为 VSEncode 的容器的文件扩展名
        /// </summary>
        public string FileExt
        {
            get
            {
                if (_serverItem != null)
                {
                    // For this container tag the extension comes from the video codec name after
                    // its last '.', e.g. "a.b.mov" gives "mov". A name with no '.' gives
                    // LastIndexOf -1, so Substring(0) returns the whole name.
                    if (_serverItem.EncodeParam != null && _serverItem.EncodeParam.ContainerName == VSEncode.Container.ProcoderContainer.NameTag)
                    {
                        int idx = _serverItem.EncodeParam.VideoCodecName.LastIndexOf('.');
                        return _serverItem.EncodeParam.VideoCodecName.Substring(idx + 1);
                    }
                    // Otherwise the server's target container name is used; without a server item
                    // the result is empty.
                    return _serverItem.TargetMediaContainerName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 返回本地保存的文件全名
        /// </summary>
        public string LocalFile
        {
            // Simply joins folder and name with no extension added, e.g. "D:\dl" and "(7)-clip"
            // give "D:\dl\(7)-clip".
            get { return Path.Combine(_localFolder, _fileName); }
        }

        /// <summary>
        /// 返回入点，如果为0，则表示无有效入点
        /// </summary>
        public double InPoint
        {
            get { return _inPoint; }
        }

        /// <summary>
        /// 返回长度，如果为0，则表示无有效长度
        /// </summary>
        public double Length
        {
            get { return _length; }
        }

        /// <summary>
        /// 如果未比较设置，则返回空
        /// </summary>
        public IEncodeParam EncodeParam
        {
            get { return _encodeParam; }
        }

        /// <summary>
        /// 返回允许下载的用户列表
        /// </summary>
        public List<int> AllowUserList
        {
            get { return _allowUserList; }
        }

        /// <summary>
        /// 如果未比较设置，则返回空
        /// </summary>
        public string EncodeFormat
        {
            get { return (_encodeParam != null) ? _encodeParam.ContainerName : string.Empty; }
        }

        /// <summary>
        /// 返回表明是否可以分享给其他人的文件
        /// </summary>
        public bool ShareToOther
        {
            get
            {
                // True only when the current user created the server item and the allow list names
                // someone else. For current user 5: [5] gives false, while [8] and [5, 8] give
                // true.
                return _serverItem != null && 
                    _serverItem.UserId == GlobalInfos.CurrentUserId &&
                    ((_serverItem.AllowUserList.Count > 1) || // 为另一个用户准备
                    (_serverItem.AllowUserList.Count == 1 && _serverItem.AllowUserList[0] != GlobalInfos.CurrentUserId)); // 为另一个用户准备
            }
        }
        /// <summary>
        /// 本地下载的状态值
        /// </summary>
        public string DoneStateText
        {
            get 
            {
                if (_localState != LocalDownloadState.Done)
                    return Resources.NotDownloaded;
                return Resources.DownloadDone;
            }
        }

        /// <summary>
        /// 返回本地下载完毕的时间
        /// </summary>
        public DateTime DoneTime
        {
            get { return _doneTime; }
        }
        /// <summary>
        /// 只能在客户端下载的时候设置，以取得某些从服务端无法取的值
        /// </summary>
        /// <param name="inPoint"></param>
        /// <param name="length"></param>
        /// <param name="param"></param>
        public void SetEncodeParam(double inPoint, double length, IEncodeParam param)
        {
            // The three fields are overwritten on every call; the name suffixes below are added
            // only when param is not null.
            _inPoint = inPoint;
            _length = length;
            _encodeParam = param;
            if (_encodeParam != null)
            {
                // Each call appends to whatever name is current, building "_IN" or "_LEN" plus the
                // text of a TimeCode made from 25 and the value.
                if(_inPoint > 0)
                    _fileName += string.Format("_IN{0}", new TimeCode(25, _inPoint));
                if(_length > 0)
                    _fileName += string.Format("_LEN{0}", new TimeCode(25, _length));
                // The replacement runs over the whole name and turns every ':' from the time code
                // text into '_', which Windows file names cannot contain.
                _fileName = _fileName.Replace(':', '_');
            }
        }
        #endregion

        #region 与下载界面按钮有关的可用性状态属性
        /// <summary>
        /// 必须处于服务端下载完毕或出错状态，及本地下载处于就绪状态
        /// </summary>
        public bool CanBeDownload
        {
            get 
            {
                // All four conditions must hold: a server item exists, the current user is in its
                // allow list, the server state is Preparing, and the local state is Ready.
                return _serverItem != null &&
                    _serverItem.AllowUserList.Contains(GlobalInfos.CurrentUserId) &&
                    _serverItem.State == DownloadItemState.Preparing && 
                    _localState == LocalDownloadState.Ready;
            }
        }
        /// <summary>
        /// 当前是否可以设为本地下载
        /// </summary>
        public bool CanEnableLocalDownload
        {
            get { return _localState == LocalDownloadState.None; }
        }
        /// <summary>
        /// 当前是否可以取消下载
        /// </summary>
        /// 只有将下载移除才是提交下载，加入下载队列，否则，将不会进行任何操作，下次打开此窗口时，也会看到上一次的任务。
        /// 并且其服务器上的状态可以是 等待处理、出错、等待传输代码、等待打包、等待下载。只要没有服务器上没有任何人在进行编码操作，就可以直接从服务器上删除该项目
        public bool CanRemoveServerItem
        {
            get 
            {
                // The item can be removed when there is no server item, when its state is
                // Preparing, Waiting or EncodeError, or when it is Encoding with no encoder name
                // assigned.
                return _serverItem == null || _serverItem.State == DownloadItemState.Preparing ||
                       _serverItem.State == DownloadItemState.Waiting ||
                       _serverItem.State == DownloadItemState.EncodeError || 
                       (_serverItem.State == DownloadItemState.Encoding && String.IsNullOrEmpty(_serverItem.EncoderName));
            }
        }
        /// <summary>
        /// 当前是否可以取消本地下载
        /// </summary>
        public bool CanDisableLocalDownload
        {
            // True for Ready, Downloading and Error.
            get { return _localState != LocalDownloadState.Done && _localState != LocalDownloadState.None; }
        }

        /// <summary>
        /// 只有未下载时才允许设置下载目录
        /// </summary>
        public bool CanSetDefaultDownloadLocalFolder
        {
            // True for None, Ready and Error.
            get { return _localState != LocalDownloadState.Done && _localState != LocalDownloadState.Downloading; }
        }
        #endregion

        #region 操作方法
        /// <summary>
        /// 设置为本地下载的准备就绪状态
        /// </summary>
        public bool EnableLocalDownload()
        {
            // Returns false and changes nothing unless the state is None.
            if (CanEnableLocalDownload)
            {
                _localState = LocalDownloadState.Ready;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 取消本地下载的准备
        /// </summary>
        public bool DisableLocalDownload()
        {
            if (CanDisableLocalDownload)
            {
                // This only changes the state field, even when the item is Downloading.
                _localState = LocalDownloadState.None;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 进入本地下载状态
        /// </summary>
        public void StartDownload()
        {
            // There is no check of the current state; progress restarts at 0 each time.
            _percent = 0;
            _localState = LocalDownloadState.Downloading;
        }
        /// <summary>
        /// 进入本地下载完毕状态
        /// </summary>
        /// <param name="localFile"></param>
        public void FinishDownload(string localFile)
        {
            _percent = 100;
            _localState = LocalDownloadState.Done;
            _doneTime = DateTime.Now;
            // Folder and name are taken from the path actually written, so LocalFile points to the
            // saved file even if it differs from the planned name.
            _localFolder = Path.GetDirectoryName(localFile);
            _fileName = Path.GetFileName(localFile);
        }
        /// <summary>
        /// 进入本地下载的准备就绪状态
        /// </summary>
        public void CancelDownload()
        {
            _percent = 0;
            // Percent is reset in every case. None stays None, and every other state, including
            // Done and Error, goes back to Ready.
            if (_localState != LocalDownloadState.None)
                _localState = LocalDownloadState.Ready;
        }
        /// <summary>
        /// 进入本地下载的错误状态
        /// </summary>
        /// <param name="errMsg"></param>
        public void ErrorDownload(string errMsg)
        {
            // _percent is left unchanged so PercentText can show how far the transfer got before
            // the error.
            _localState = LocalDownloadState.Error;
            _errMsg = errMsg;
        }
        #endregion
    }
}
