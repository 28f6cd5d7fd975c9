// Stand-in for the SandDock renderers: each only carries the colour the dock containers are painted with.
using System.Drawing;
using TD.SandDock.Rendering;

namespace TD.SandDock.Rendering
{
    public abstract class RendererBase
    {
        protected RendererBase(Color backColor)
        {
            BackColor = backColor;
        }

        public Color BackColor { get; private set; }
    }

    public class Office2007Renderer : RendererBase
    {
        public Office2007Renderer()
            : base(Color.FromArgb(191, 214, 242))
        {
        }
    }
}

namespace SandDockThemeLib
{
    public class EdiusStyleRenderer : RendererBase
    {
        public EdiusStyleRenderer()
            : base(Color.FromArgb(48, 48, 52))
        {
        }
    }
}
