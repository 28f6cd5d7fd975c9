/*
 * Tests ClientDownloadItem with no server. Item builds the item for material 7 and applies a
 * DownloadItemInfo through SetBy, and each test then reads the derived names, texts, icon indices
 * and flags, or walks the item through its local download states. Info fixes the server values (40
 * %, 125 s left, an error text, the mxf container), so every expected text has known inputs. Item
 * sets the current user to 1, which is also Info's default creator, so the sharing cases are
 * judged from user 1's side.
 */
using System.Linq;
using Mam;
using Mam.Entity;
using Mam.Server;
using MamClient2.DownloadStation;
using VSEncode;
using Xunit;

namespace MamClient2.Tests
{
    /// <summary>
    /// The rules of a download item: names, texts, icons, sharing and its local states.
    /// </summary>
    public class ClientDownloadItemTests
    {
        /// <summary>
        /// When info is left null, SetBy receives null. The file-name and clip tests run on an item
        /// in that state.
        /// </summary>
        private static ClientDownloadItem Item(DownloadItemInfo info = null, int parent = 0, string name = "name")
        {
            GlobalInfos.CurrentUserId = 1;
            Material mat = new Material { Id = 7, ParentMatId = parent, Name = name, Type = MaterialType.HDV };
            ClientDownloadItem item = new ClientDownloadItem(mat, "/tmp", true);
            item.SetBy(info);
            return item;
        }

        /// <summary>
        /// MatId 7 matches Item's material. The allow list is empty unless ids are given. The 125
        /// seconds left are expected to read as 2分05秒: 125 = 2 × 60 + 5, with the seconds padded to
        /// two digits.
        /// </summary>
        private static DownloadItemInfo Info(DownloadItemState state, int creator = 1, params int[] allow)
        {
            return new DownloadItemInfo
            {
                Id = 9, MatId = 7, State = state, UserId = creator, AllowUserList = allow.ToList(),
                EncodePercent = 40, EncodeRemainSeconds = 125, EncodeErrMsg = "编码器故障", TargetMediaContainerName = "mxf"
            };
        }

        /// <summary>
        /// With no parent, the bracket holds the material's own id. With parent 3, the bracket
        /// holds 3 and the own id 7 follows a fixed prefix. A slash in the name becomes an
        /// underscore.
        /// </summary>
        [Theory]
        [InlineData(0, "name", "(7)-name")]
        [InlineData(3, "name", "(3)-附件7-name")]
        [InlineData(0, "城市/夜景", "(7)-城市_夜景")]
        public void FileName_NamesTheMaterialAndItsParent(int parent, string name, string fileName)
        {
            Assert.Equal(fileName, Item(null, parent, name).FileName);
        }

        /// <summary>
        /// Only Encoding shows Info's percent and remaining time. An encode error takes icon 4,
        /// while Waiting and Preparing keep icon 0, each with its own text.
        /// </summary>
        [Theory]
        [InlineData(DownloadItemState.Encoding, "正在编码 40%，剩余 2分05秒", 0)]
        [InlineData(DownloadItemState.EncodeError, "编码出错", 4)]
        [InlineData(DownloadItemState.Waiting, "等待编码", 0)]
        [InlineData(DownloadItemState.Preparing, "等待下载", 0)]
        public void ServerState_DecidesTheTextAndIcon(DownloadItemState state, string text, int icon)
        {
            ClientDownloadItem item = Item(Info(state));
            Assert.Equal(text, item.PercentText);
            Assert.Equal(icon, item.LocalStateImageIdx);
        }

        /// <summary>
        /// One item walks the local states. The server's error text shows first. Once the server
        /// state is Preparing, the item can be enabled. A download error keeps the 30 % in its
        /// text. Cancelling an enabled item puts it back to Ready. Finishing takes the folder of
        /// the given path, /tmp/x, as LocalFolder, and disabling is then no longer allowed.
        /// </summary>
        [Fact]
        public void LocalStates_ShowTheirTextsIconsAndErrors()
        {
            ClientDownloadItem item = Item(Info(DownloadItemState.EncodeError));
            Assert.Equal("编码器故障", item.ErrMsg);
            item.SetBy(Info(DownloadItemState.Preparing));
            Assert.True(item.EnableLocalDownload());
            item.StartDownload();
            item.Percent = 30;
            Assert.Equal("正在下载 30%", item.PercentText);
            item.ErrorDownload("断开");
            Assert.Equal("下载出错 30%", item.PercentText);
            Assert.Equal("断开", item.ErrMsg);
            item.CancelDownload();
            Assert.Equal(LocalDownloadState.Ready, item.LocalState);
            item.FinishDownload("/tmp/x/(7)-name.mxf");
            Assert.Equal("下载完毕 100%", item.PercentText);
            Assert.Equal(3, item.LocalStateImageIdx);
            Assert.Equal("已下载", item.DoneStateText);
            Assert.Equal("/tmp/x", item.LocalFolder);
            Assert.False(item.CanDisableLocalDownload);
        }

        /// <summary>
        /// Disabling during a download makes the later cancel leave the item in None rather than
        /// Ready. Reloaded puts an enabled but unfinished item back to None.
        /// </summary>
        [Fact]
        public void DisabledItem_StaysDisabledOnCancel_AndReloadResetsUnfinishedItems()
        {
            ClientDownloadItem item = Item(Info(DownloadItemState.Preparing));
            item.EnableLocalDownload();
            item.StartDownload();
            Assert.True(item.DisableLocalDownload());
            item.CancelDownload();
            Assert.Equal(LocalDownloadState.None, item.LocalState);
            item.EnableLocalDownload();
            item.Reloaded();
            Assert.Equal(LocalDownloadState.None, item.LocalState);
        }

        /// <summary>
        /// In the first three rows user 1 is both current user and creator, and the item counts as
        /// shared when the allow list names anyone besides user 1. In the last row user 2 made the
        /// item, so it is not shared from user 1's side even though others are listed.
        /// </summary>
        [Theory]
        [InlineData(1, new[] { 1, 2 }, true)]
        [InlineData(1, new[] { 2 }, true)]
        [InlineData(1, new[] { 1 }, false)]
        [InlineData(2, new[] { 1, 2 }, false)]
        public void ShareToOther_WhenTheCallerMadeItForSomeoneElse(int creator, int[] allow, bool shared)
        {
            Assert.Equal(shared, Item(Info(DownloadItemState.Preparing, creator, allow)).ShareToOther);
        }

        /// <summary>
        /// The same info object is changed and a new item is built from it, so only EncoderName
        /// differs between the last two checks. An Encoding item stays removable until an encoder
        /// has taken it.
        /// </summary>
        [Fact]
        public void ServerItem_IsRemovableOnlyUntilAnEncoderTakesIt()
        {
            Assert.True(Item(Info(DownloadItemState.Waiting)).CanRemoveServerItem);
            DownloadItemInfo info = Info(DownloadItemState.Encoding);
            Assert.True(Item(info).CanRemoveServerItem);
            info.EncoderName = "encoder1";
            Assert.False(Item(info).CanRemoveServerItem);
        }

        /// <summary>
        /// For the first row's container the extension comes from the codec name, avi. For the
        /// other row the expected mxf is the TargetMediaContainerName that Info sets.
        /// </summary>
        [Theory]
        [InlineData("Procoder", "Canopus HQ.avi", "avi")]
        [InlineData("XDCAM", "MPEG IMX.mxf", "mxf")]
        public void FileExt_ComesFromTheCodecOnlyForTheProcoderContainer(string container, string codec, string ext)
        {
            DownloadItemInfo info = Info(DownloadItemState.Preparing);
            info.EncodeParam = new EncodeParam(container, codec);
            Assert.Equal(ext, Item(info).FileExt);
        }

        /// <summary>
        /// With a null encode parameter, the values 12.5 and 27.5 leave the name alone. With a
        /// parameter, an in point of 0 adds no IN part, and the length of 27.5 s is written
        /// 00_00_27_12: the half second shows as frame 12, just as TimeCode shows 12.5 s at 25 fps.
        /// </summary>
        [Fact]
        public void SetEncodeParam_AddsClipSuffixesOnlyWhenEncoding()
        {
            ClientDownloadItem item = Item();
            item.SetEncodeParam(12.5, 27.5, null);
            Assert.Equal("(7)-name", item.FileName);
            item.SetEncodeParam(0, 27.5, new EncodeParam("XDCAM", "MPEG IMX.mxf"));
            Assert.Equal("(7)-name_LEN00_00_27_12", item.FileName);
        }
    }
}
