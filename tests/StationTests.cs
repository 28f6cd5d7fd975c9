/*
 * End-to-end tests of the download station. Each test opens one or two Station instances on the
 * shared in-process server and works through commands, dialogs and controls. It then checks the
 * list's ClientDownloadItems, the server's items through DownloadManager.Find, and files on disk.
 * Material ids refer to the server data Station loads, and the expectations about them
 * (attachments, tapeless clips, catalogs, a missing file) come from that data. Tests that inspect
 * items before they download stop the download thread first; tests that need files enable the
 * items and wait for Done. Restart tests pass the first station's state folder to a second one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Commands;
using Mam.Server;
using MamClient2.DownloadStation;
using MamClient2.Infrastructure.Interface;
using MamServerHost;
using Xunit;

namespace MamClient2.Tests
{
    /// <summary>
    /// What the station does, run through the shell as a user starts it.
    /// </summary>
    public class StationTests
    {
        /// <summary>
        /// Reads the status the station's work item currently holds for the command.
        /// </summary>
        private static CommandStatus Status(Station station, string command)
        {
            return station.WorkItem.Commands[command].Status;
        }

        /// <summary>
        /// Waits until exactly count items are Done, so an item still downloading keeps the wait
        /// going.
        /// </summary>
        private static void WaitDone(Station station, int count)
        {
            Station.WaitFor(() => station.List.AllItems.Count(i => i.LocalState == LocalDownloadState.Done) == count);
        }

        /// <summary>
        /// Each of the eight views must appear exactly once in the shell.
        /// </summary>
        [Fact]
        public void Load_WithTheRight_ShowsTheSevenParts()
        {
            using (Station station = new Station())
            {
                Assert.Single(Station.Find<LayoutView>(station.Shell));
                Assert.Single(Station.Find<MaterialListPart.MatListView>(station.Shell));
                Assert.Single(Station.Find<PlayerPart.PlayerView>(station.Shell));
                Assert.Single(Station.Find<DownloadListView>(station.Shell));
                Assert.Single(Station.Find<CatalogueAuditPart.LayoutView>(station.Shell));
                Assert.Single(Station.Find<MaterialDetailPart.MaterialView>(station.Shell));
                Assert.Single(Station.Find<FolderPart.FolderPartView>(station.Shell));
                Assert.Single(Station.Find<MaterialOperationHistoryPart.MatOpHistoryView>(station.Shell));
            }
        }

        /// <summary>
        /// With Keep but not DownloadStation, there is no station work item and no layout view.
        /// </summary>
        [Fact]
        public void Load_WithoutTheRight_CreatesNothing()
        {
            using (Station station = new Station(rights: "Keep"))
            {
                Assert.Null(station.WorkItem);
                Assert.Empty(Station.Find<LayoutView>(station.Shell));
            }
        }

        /// <summary>
        /// The layout is read after a tab change, and the first shell is closed before the second
        /// Station starts on the same state folder. The layout is expected to be saved at closing
        /// and to come back as the same string.
        /// </summary>
        [Fact]
        public void Layout_SavedAtClosing_ComesBackAtTheNextStart()
        {
            using (Station first = new Station())
            {
                TabControl tabs = Station.Find<TabControl>(first.Shell).First(t => t.TabPages.Cast<TabPage>().Any(p => p.Text == "编目"));
                tabs.SelectedIndex = 0;
                string saved = Station.Find<LayoutView>(first.Shell).Single().SandDockMgr.GetLayout();
                first.Shell.Close();
                using (Station station = new Station(stateFolder: Path.Combine(first.Folder, "state")))
                {
                    Assert.Equal(saved, Station.Find<LayoutView>(station.Shell).Single().SandDockMgr.GetLayout());
                }
            }
        }

        /// <summary>
        /// MenuStrip is itself a ToolStrip, hence the filter to reach the toolbar. The add button
        /// is disabled until a material is selected.
        /// </summary>
        [Fact]
        public void Activation_AddsTheDownloadMenuAndToolbarBoundToTheCommands()
        {
            using (Station station = new Station())
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)Station.Find<MenuStrip>(station.Shell).Single().Items.Cast<ToolStripItem>().Single(i => i.Text == "下载");
                Assert.Equal(5, menu.DropDownItems.Count);
                ToolStripItem button = Station.Find<ToolStrip>(station.Shell).First(t => !(t is MenuStrip)).Items.Cast<ToolStripItem>().First(i => i.Text == "添加到下载");
                Assert.False(button.Enabled);
                station.SelectMats(2);
                Assert.True(button.Enabled);
            }
        }

        /// <summary>
        /// The catalog setting adds or removes one context menu entry: four with it, three without.
        /// </summary>
        [Theory]
        [InlineData("true", 4)]
        [InlineData("false", 3)]
        public void MaterialListMenu_OffersTheStationsCommands(string enableVSNet, int count)
        {
            using (Station station = new Station(enableVSNet: enableVSNet))
            {
                station.SelectMats(2);
                ListView list = Station.Find<ListView>(Station.Find<MaterialListPart.MatListView>(station.Shell).Single()).Single();
                Assert.Equal(count, list.ContextMenuStrip.Items.Count);
            }
        }

        /// <summary>
        /// Material 12, the one with no file, disables adding. Material 2 allows adding with
        /// attachments but not tapeless adding, and material 6 allows tapeless adding. With two
        /// materials selected, the catalog view is disabled.
        /// </summary>
        [Fact]
        public void MaterialCommands_FollowTheSelection()
        {
            using (Station station = new Station())
            {
                station.SelectMats(12);
                Assert.Equal(CommandStatus.Disabled, Status(station, "AddTodownload"));
                station.SelectMats(2);
                Assert.Equal(CommandStatus.Enabled, Status(station, "AddTodownloadWithAllAttachments"));
                Assert.Equal(CommandStatus.Disabled, Status(station, "AddToTapelessDownload"));
                Assert.Equal(CommandStatus.Enabled, Status(station, "ViewVSNetCatalogs"));
                station.SelectMats(6);
                Assert.Equal(CommandStatus.Enabled, Status(station, "AddToTapelessDownload"));
                station.SelectMats(1, 2);
                Assert.Equal(CommandStatus.Disabled, Status(station, "ViewVSNetCatalogs"));
            }
        }

        /// <summary>
        /// The typed name replaces the default. Checking the first entry of the dialog's last
        /// checked list is expected to share the item, and the server's allow list then holds users
        /// 1 and 2. The list is sorted before comparing because its order is not fixed.
        /// </summary>
        [Fact]
        public void AddToDownload_RegistersTheItemWithItsSettings()
        {
            using (Station station = new Station())
            {
                station.SelectMats(2);
                station.Execute("AddTodownload", Station.Settings(view =>
                {
                    view.FileName = "采访";
                    Station.Find<CheckedListBox>(view).Last().SetItemChecked(0, true);
                }));
                ClientDownloadItem item = station.List.AllItems.Single();
                Assert.Equal("采访", item.FileName);
                Assert.True(item.ShareToOther);
                Assert.Equal(new[] { 1, 2 }, DownloadManager.Find(item.Id).AllowUserList.OrderBy(u => u));
            }
        }

        [Fact]
        public void SettingsCancel_AddsNothing()
        {
            using (Station station = new Station())
            {
                station.SelectMats(2);
                station.Execute("AddTodownload", Station.Settings(button: "取消"));
                Assert.Empty(station.List.AllItems);
            }
        }

        /// <summary>
        /// In the server data, material 3's attachments are 4 and 5.
        /// </summary>
        [Fact]
        public void AddWithAllAttachments_AddsTheAttachmentsToo()
        {
            using (Station station = new Station())
            {
                List<ClientDownloadItem> items = station.Add("AddTodownloadWithAllAttachments", 3);
                Assert.Equal(new[] { 3, 4, 5 }, items.Select(i => i.MatId).OrderBy(i => i));
            }
        }

        /// <summary>
        /// Material 8 goes under XDROOT/Clip, material 9 under XDROOT, and material 6 takes the
        /// name C0001, all inside the station's folder.
        /// </summary>
        [Fact]
        public void AddTapeless_PlacesTheFilesAsTheDirectoryFileSays()
        {
            using (Station station = new Station())
            {
                List<ClientDownloadItem> items = station.Add("AddToTapelessDownload", 6);
                Assert.Equal(new[] { 6, 8, 9 }, items.Select(i => i.MatId).OrderBy(i => i));
                Assert.Equal(station.Folder + "/XDROOT/Clip", items.Single(i => i.MatId == 8).LocalFolder);
                Assert.Equal(station.Folder + "/XDROOT", items.Single(i => i.MatId == 9).LocalFolder);
                Assert.Equal("C0001", items.Single(i => i.MatId == 6).FileName);
            }
        }

        /// <summary>
        /// Material 10 lists two catalogs. Material 2 has none, so its window is closed directly
        /// and the work item's CurrentVSNetCatalogs list is left empty. State holds plain objects,
        /// hence the cast.
        /// </summary>
        [Fact]
        public void ViewVSNetCatalogs_ListsThem_OrSaysThereAreNone()
        {
            using (Station station = new Station())
            {
                int shown = 0;
                station.SelectMats(10);
                station.Execute("ViewVSNetCatalogs", window =>
                {
                    shown = Station.Find<ListView>(window).Single().Items.Count;
                    Station.Click(window, "关闭");
                });
                Assert.Equal(2, shown);
                station.SelectMats(2);
                station.Execute("ViewVSNetCatalogs", window => window.Close());
                Assert.Empty((System.Collections.IList)station.WorkItem.State["CurrentVSNetCatalogs"]);
            }
        }

        /// <summary>
        /// Checking the dialog's only check box shows the in and out fields, the in point first. In
        /// 12.5 and out 40 give a length of 40 − 12.5 = 27.5 and both suffixes. An out point of
        /// 12.5 before an in point of 40 gives a length of 0 and only the IN suffix, with 40 s
        /// written as 00_00_40_00.
        /// </summary>
        [Theory]
        [InlineData(12.5, 40, 27.5, "(2)-新闻采访_IN00_00_12_12_LEN00_00_27_12")]
        [InlineData(40, 12.5, 0, "(2)-新闻采访_IN00_00_40_00")]
        public void SettingsDialog_ClipsTheEncodedItem(double inPoint, double outPoint, double length, string fileName)
        {
            using (Station station = new Station())
            {
                station.SelectMats(2);
                station.Execute("AddTodownload", Station.Settings(view =>
                {
                    Station.Find<CheckBox>(view).Single().Checked = true;
                    NumericUpDown[] points = Station.Find<NumericUpDown>(view).ToArray();
                    Assert.True(points[0].Visible);
                    points[0].Value = (decimal)inPoint;
                    points[1].Value = (decimal)outPoint;
                }));
                ClientDownloadItem item = station.List.AllItems.Single();
                Assert.Equal(length, item.Length);
                Assert.Equal("XDCAM", item.EncodeFormat);
                Assert.Equal(fileName, item.FileName);
            }
        }

        /// <summary>
        /// With two materials, the dialog shows the placeholder view and disables clipping. The
        /// typed name is ignored, and each item keeps its default (id)-name.
        /// </summary>
        [Fact]
        public void SettingsDialog_ForSeveralItems_ShowsThePlaceholderAndKeepsTheirNames()
        {
            using (Station station = new Station())
            {
                station.SelectMats(1, 2);
                station.Execute("AddTodownload", Station.Settings(view =>
                {
                    Assert.Single(Station.Find<MultiDownloadPlayerView>(view));
                    Assert.False(Station.Find<CheckBox>(view).Single().Enabled);
                    view.FileName = "同名";
                }));
                Assert.Equal(new[] { "(1)-城市夜景", "(2)-新闻采访" }, station.List.AllItems.Select(i => i.FileName).OrderBy(n => n));
            }
        }

        /// <summary>
        /// Stopping the thread keeps the enabled item from downloading, so it stays Ready for the
        /// checks.
        /// </summary>
        [Fact]
        public void EnableAndDisable_ChangeTheItemsAndTheirCommands()
        {
            using (Station station = new Station())
            {
                station.WorkItem.Services.Get<IDownloadThreadService>().Stop();
                ClientDownloadItem item = station.Add("AddTodownload", 1).Single();
                station.SelectAllItems();
                Assert.Equal(CommandStatus.Enabled, Status(station, "EnableDownloadItem"));
                Assert.Equal(CommandStatus.Disabled, Status(station, "DisableDownloadItem"));
                station.Execute("EnableAllDownloadItem");
                Assert.Equal(LocalDownloadState.Ready, item.LocalState);
                Assert.Equal(CommandStatus.Enabled, Status(station, "DisableDownloadItem"));
                station.Execute("DisableDownloadItem");
                Assert.Equal(LocalDownloadState.None, item.LocalState);
            }
        }

        /// <summary>
        /// Four rounds on one station: a Done item, an own unfinished item, a shared item, and a
        /// shared item that the server has already lost.
        /// </summary>
        [Fact]
        public void RemoveAndDelete_TakeTheItemsOff_AndShowTheServersRefusal()
        {
            using (Station station = new Station())
            {
                station.Add("AddTodownload", 2);
                station.Execute("EnableAllDownloadItem");
                WaitDone(station, 1);
                station.SelectAllItems();
                station.Execute("RemoveDownloadItem");
                Assert.Empty(station.List.AllItems);
                Assert.Empty(station.Errors);

                // With the thread stopped, the new item never finishes, and removing it must also
                // delete it from the server.
                station.WorkItem.Services.Get<IDownloadThreadService>().Stop();
                ClientDownloadItem own = station.Add("AddTodownload", 2).Single();
                station.SelectAllItems();
                station.Execute("RemoveDownloadItem");
                Assert.Empty(station.List.AllItems);
                Assert.Null(DownloadManager.Find(own.Id));

                // Checking the second entry of the first checked list shares the item. With the
                // shared item selected, removal is disabled.
                station.SelectMats(1);
                station.Execute("AddTodownload", Station.Settings(view => Station.Find<CheckedListBox>(view).First().SetItemChecked(1, true)));
                ClientDownloadItem shared = station.List.AllItems.Single();
                station.SelectAllItems();
                Assert.Equal(CommandStatus.Disabled, Status(station, "RemoveDownloadItem"));
                // After material 2 is added, removing all selected items takes off only the own
                // item, so the same shared item stays in the list.
                station.Add("AddTodownload", 2);
                station.SelectAllItems();
                station.Execute("RemoveDownloadItem");
                Assert.Same(shared, station.List.AllItems.Single());
                station.SelectAllItems();
                // Delete takes the shared item off both the list and the server.
                station.Execute("DeleteDownloadItem");
                Assert.Empty(station.List.AllItems);
                Assert.Null(DownloadManager.Find(shared.Id));

                // Material 2 is still selected from the last Add. User 2 then deletes the new item
                // on the server, so the station's delete is refused: one error is recorded and the
                // item stays.
                station.Execute("AddTodownload", Station.Settings(view => Station.Find<CheckedListBox>(view).First().SetItemChecked(1, true)));
                new DownloadManager(Station.Data, 2).DeleteDownloadItem(station.List.AllItems.Single().Id);
                station.SelectAllItems();
                station.Execute("DeleteDownloadItem");
                Assert.Single(station.Errors);
                Assert.Single(station.List.AllItems);
            }
        }

        /// <summary>
        /// For a Done item, opening its folder is enabled and setting the default folder is
        /// disabled. The bin command is expected to append a line to the bin file in the working
        /// directory: the material name, a tab, then the file's full path with the .m2t extension.
        /// </summary>
        [Fact]
        public void DoneItem_OpensItsFolderAndGoesToTheEditorsBin()
        {
            using (Station station = new Station())
            {
                station.Add("AddTodownload", 1);
                station.Execute("EnableAllDownloadItem");
                WaitDone(station, 1);
                station.SelectAllItems();
                Assert.Equal(CommandStatus.Enabled, Status(station, "OpenDownloadItemLocalFolder"));
                Assert.Equal(CommandStatus.Disabled, Status(station, "SetDefaultDownloadLocalFolder"));
                station.Execute("AddDownloadItemToEdiusBin");
                Assert.EndsWith("城市夜景\t" + Path.Combine(station.Folder, "(1)-城市夜景.m2t"), File.ReadAllLines("EdiusBin.txt").Last());
            }
        }

        /// <summary>
        /// User 2 adds a download of material 3 opened to user 1. A refresh shows it, and after
        /// user 2 deletes it, a refresh takes it off.
        /// </summary>
        [Fact]
        public void Refresh_FollowsTheServersItems()
        {
            using (Station station = new Station())
            {
                DownloadManager editor = new DownloadManager(Station.Data, 2);
                IDownloadItemInfo info = editor.AddDownload(3, 0, 0, null, new List<int> { 1 });
                station.Execute("RefreshDownloadItemList");
                Assert.Contains(station.List.AllItems, i => i.Id == info.Id);
                editor.DeleteDownloadItem(info.Id);
                station.Execute("RefreshDownloadItemList");
                Assert.Empty(station.List.AllItems);
            }
        }

        /// <summary>
        /// Both items of material 2 write to the same folder, so the second file gets .001 before
        /// its extension. Both files must match the served file byte for byte. The server items are
        /// gone once Done, yet a refresh keeps both local items.
        /// </summary>
        [Fact]
        public void Download_WritesANewFileEachTime_AndTheServerItemGoes()
        {
            using (Station station = new Station())
            {
                station.Add("AddTodownload", 2);
                station.Add("AddTodownload", 2);
                station.Execute("EnableAllDownloadItem");
                WaitDone(station, 2);
                byte[] served = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data/files/interview.mxf"));
                Assert.Equal(served, File.ReadAllBytes(Path.Combine(station.Folder, "(2)-新闻采访.mxf")));
                Assert.Equal(served, File.ReadAllBytes(Path.Combine(station.Folder, "(2)-新闻采访.001.mxf")));
                Assert.All(station.List.AllItems, i => Assert.Null(DownloadManager.Find(i.Id)));
                station.Execute("RefreshDownloadItemList");
                Assert.Equal(2, station.List.AllItems.Count);
            }
        }

        /// <summary>
        /// Material 12 cannot be added through the command, so the item is passed straight to the
        /// presenter's added handler. Its download must fail at 0 % with a message.
        /// </summary>
        [Fact]
        public void Download_OfAMissingFile_EndsInError()
        {
            using (Station station = new Station())
            {
                DownloadListViewPresenter presenter = station.WorkItem.Items.OfType<DownloadListViewPresenter>().Single();
                Mam.Entity.Material mat = station.WorkItem.Services.Get<IClientEntrance>().ServerHandle.MaterialManager.GetMaterial(12);
                presenter.OnDownloadItemAdded(null, new MamEventArgs<ClientDownloadItem>(new ClientDownloadItem(mat, station.Folder, true)));
                station.Execute("EnableAllDownloadItem");
                Station.WaitFor(() => station.List.AllItems.Single().LocalState == LocalDownloadState.Error);
                Assert.Equal("下载出错 0%", station.List.AllItems.Single().PercentText);
                Assert.NotEmpty(station.List.AllItems.Single().ErrMsg);
            }
        }

        /// <summary>
        /// Material 1's done time is set by reflection to eight days back, past the seven
        /// AutoClearDays that Station sets. The restarted list must keep 2 (never enabled) and 3
        /// (still Done) and drop 1.
        /// </summary>
        [Fact]
        public void Restart_BringsTheListBack_WithoutDoneItemsPastTheAutoClearDays()
        {
            using (Station first = new Station())
            {
                first.Add("AddTodownload", 1);
                first.Add("AddTodownload", 3);
                first.Execute("EnableAllDownloadItem");
                WaitDone(first, 2);
                first.Add("AddTodownload", 2);
                FieldInfo doneTime = typeof(ClientDownloadItem).GetField("_doneTime", BindingFlags.NonPublic | BindingFlags.Instance);
                doneTime.SetValue(first.List.AllItems.Single(i => i.MatId == 1), DateTime.Now.AddDays(-8));
                first.Shell.Close();
                using (Station station = new Station(stateFolder: Path.Combine(first.Folder, "state")))
                {
                    List<ClientDownloadItem> items = station.List.AllItems;
                    Assert.Equal(new[] { 2, 3 }, items.Select(i => i.MatId).OrderBy(i => i));
                    Assert.Equal(LocalDownloadState.Done, items.Single(i => i.MatId == 3).LocalState);
                }
            }
        }

        /// <summary>
        /// Only material 1 is enabled, and Notify wakes the thread for it. With rows grouped by
        /// done state, the Done item lands in row 1 after the unfinished one, so selecting that row
        /// must select material 1.
        /// </summary>
        [Fact]
        public void ListRows_AreGroupedByDoneState_AndSelectTheRightItems()
        {
            using (Station station = new Station())
            {
                station.Add("AddTodownload", 2);
                station.Add("AddTodownload", 1);
                station.List.AllItems.Single(i => i.MatId == 1).EnableLocalDownload();
                station.WorkItem.Services.Get<IDownloadThreadService>().Notify();
                WaitDone(station, 1);
                DataGridView grid = Station.Find<DevExpress.XtraGrid.GridControl>(station.List).Single();
                grid.ClearSelection();
                grid.Rows[1].Selected = true;
                Assert.Equal(1, station.List.SelectedDownloadItems.Single().MatId);
                station.SelectAllItems();
                Assert.Equal(new[] { 1, 2 }, station.List.SelectedDownloadItems.Select(i => i.MatId).OrderBy(i => i));
            }
        }
    }
}
