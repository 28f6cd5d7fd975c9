/*
 * Minimal presenter for the multi-item placeholder view: OnViewReady only runs the base behaviour,
 * and OnCloseView closes the view through the base class CloseView.
 */
using MamClient2.CatalogueAuditPart;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI;
using Mam.Server;
using MamClient2.PlayerPart;
using Mam.Entity;
using Microsoft.Practices.ObjectBuilder;
using MamClient2.SearchFilterLib;
using MamClient2.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI.Commands;
using MamClient2.Infrastructure.Interface.Constants;

namespace MamClient2.DownloadStation
{
    public class MultiDownloadPlayerViewPresenter : Presenter<IMultiDownloadPlayerView>
    {
        public override void OnViewReady()
        {
            base.OnViewReady();
            
        }

        public void OnCloseView()
        {
            base.CloseView();
        }
    }
}
