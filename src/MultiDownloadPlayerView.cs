/*
 * Placeholder control shown in the download settings player area in place of the single-item
 * player. Its only content is a label taken from resources, and it passes its load and dispose
 * steps to its presenter.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using MamClient2.Infrastructure.Interface;
using Mam.Entity;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI;
using PlayerPart;

namespace MamClient2.DownloadStation
{
    [SmartPart]
    public partial class MultiDownloadPlayerView : XtraUserControl, IMultiDownloadPlayerView
    {
        public MultiDownloadPlayerView()
        {
            InitializeComponent();
        }
  
        MultiDownloadPlayerViewPresenter _presenter;
        [CreateNew]
        public MultiDownloadPlayerViewPresenter Presenter
        {
            // Set through CreateNew; linking View back to this control lets the presenter reach
            // it.
            set 
            { 
                _presenter = value;
                _presenter.View = this;                
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // OnViewReady runs before base.OnLoad raises the Load event.
            this._presenter.OnViewReady();
            base.OnLoad(e);
        }
    }
}
