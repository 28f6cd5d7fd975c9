/*
 * Runs the download-setting work item by calling four setup steps in a fixed order; only the last
 * one does anything.
 */
using MamClient2.Infrastructure.Interface;

namespace MamClient2.DownloadStation
{
    public class DownloadSettingController : MamClient2.Infrastructure.Interface.WorkItemController
    {
        /// <summary>
        /// Command to invoke when the run action is done.
        /// </summary>
        public override void Run()
        {
            AddServices();
            ExtendMenu();
            ExtendToolStrip();
            AddViews();
        }

        void AddServices()
        {
        }
        void ExtendMenu()
        {
        }
        void ExtendToolStrip()
        {
        }
        void AddViews()
        {
            // Opens DownloadSettingView in the workspace named "ModalWindows".
            this.ShowViewInWorkspace<DownloadSettingView>("ModalWindows");
        }
    }
}
