// Stand-in for the client's media player part: no video here, only the material's name and the
// in / out points the download setting reads.
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Mam.Entity;
using MamClient2.Infrastructure.Interface;

namespace PlayerPart
{
    public enum PlayerPartMode
    {
        Player,
        Normal,
        EncodeInOut
    }
}

namespace MamClient2.PlayerPart
{
    [SmartPart]
    public class PlayerView : UserControl
    {
        private readonly Label _name = new Label();
        private readonly FlowLayoutPanel _marks = new FlowLayoutPanel();
        private readonly NumericUpDown _in = NewPointField();
        private readonly NumericUpDown _out = NewPointField();

        public PlayerView()
        {
            _name.Text = "（播放器占位，无视频）";
            _name.Dock = DockStyle.Fill;
            _name.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _marks.Dock = DockStyle.Bottom;
            _marks.AutoSize = true;
            _marks.Controls.Add(new Label { Text = "入点", AutoSize = true });
            _marks.Controls.Add(_in);
            _marks.Controls.Add(new Label { Text = "出点", AutoSize = true });
            _marks.Controls.Add(_out);
            Controls.Add(_name);
            Controls.Add(_marks);
        }

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        private static NumericUpDown NewPointField()
        {
            NumericUpDown field = new NumericUpDown();
            field.DecimalPlaces = 2;
            field.Maximum = 86400;
            field.Increment = 0.1m;
            return field;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateMarkFields();
        }

        private void UpdateMarkFields()
        {
            _marks.Visible = Equals(WorkItem.State["PlayerPartMode"], global::PlayerPart.PlayerPartMode.EncodeInOut);
        }

        [EventSubscription("MaterialSelected", ThreadOption.UserInterface)]
        public void OnMaterialSelected(object sender, MamEventArgs<Material> e)
        {
            _name.Text = e.Data == null ? "（无素材）" : e.Data.Name;
        }

        [EventSubscription("PlayerMarkButtonVisibleChanged", ThreadOption.UserInterface)]
        public void OnPlayerMarkButtonVisibleChanged(object sender, EventArgs e)
        {
            UpdateMarkFields();
        }

        [EventSubscription("QueryCurrentMediaInPoint", ThreadOption.Publisher)]
        public void OnQueryCurrentMediaInPoint(object sender, MamEventArgs<double> e)
        {
            e.Data = (double)_in.Value;
        }

        [EventSubscription("QueryCurrentMediaOutPoint", ThreadOption.Publisher)]
        public void OnQueryCurrentMediaOutPoint(object sender, MamEventArgs<double> e)
        {
            e.Data = (double)_out.Value;
        }
    }
}
