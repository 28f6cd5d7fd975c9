// Stand-in for the client's catalogue, material detail, folder and history parts: plain labelled panels.
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace MamClient2.Parts
{
    public class PlaceholderView : UserControl
    {
        public PlaceholderView(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.ForeColor = Color.Gray;
            Controls.Add(label);
        }
    }
}

namespace MamClient2.CatalogueAuditPart
{
    [SmartPart]
    public class LayoutView : Parts.PlaceholderView
    {
        public LayoutView()
            : base("编目（占位）")
        {
        }
    }
}

namespace MamClient2.MaterialDetailPart
{
    [SmartPart]
    public class MaterialView : Parts.PlaceholderView
    {
        public MaterialView()
            : base("素材详情（占位）")
        {
        }
    }
}

namespace MamClient2.FolderPart
{
    [SmartPart]
    public class FolderPartView : Parts.PlaceholderView
    {
        public FolderPartView()
            : base("目录（占位）")
        {
        }
    }
}

namespace MamClient2.MaterialOperationHistoryPart
{
    [SmartPart]
    public class MatOpHistoryView : Parts.PlaceholderView
    {
        public MatOpHistoryView()
            : base("操作历史（占位）")
        {
        }
    }
}
