// Stand-in for the Nevron chart library's WPF chart control (an outside product), written from
// FireDistance's callers (HeatFlowChart, NevronPaintCallbackDrawMarkers). The callers only make the
// control off screen and export its image, so it is a plain class, not a WPF element: its drawing
// uses System.Drawing alone and runs where WPF does not load. Only the members those callers use.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using Nevron.GraphicsCore;

namespace Nevron.Chart.Wpf
{
    public class NChartControl
    {
        private readonly List<NPanel> _panels = new List<NPanel>();

        public NChartControl()
        {
            Panels = new NPanelCollection(_panels);
            Charts = new NChartCollection(_panels);
            ImageExporter = new NImageExporter(this);
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public NPanelCollection Panels { get; }
        public NChartCollection Charts { get; }
        public NBackgroundStyle BackgroundStyle { get; } = new NBackgroundStyle();
        public NChartView View { get; } = new NChartView();
        public NImageExporter ImageExporter { get; }

        /// <summary>Nothing is on screen to repaint: the image is drawn when it is exported.</summary>
        public void Refresh()
        {
        }

        internal void Paint(Graphics g, SizeF size)
        {
            g.Clear(Color.White);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            View.Context = new NViewContext(g, size);
            foreach (NPanel panel in _panels)
                panel.Paint(View.Context);
            if (BackgroundStyle.FrameStyle.Visible)
            {
                using (var pen = new Pen(Color.Black, g.DpiX / 96f))
                    g.DrawRectangle(pen, 0, 0, size.Width - 1, size.Height - 1);
            }
        }
    }

    public class NPanelCollection
    {
        private readonly List<NPanel> _panels;

        internal NPanelCollection(List<NPanel> panels)
        {
            _panels = panels;
        }

        public void Clear()
        {
            _panels.Clear();
        }
    }

    /// <summary>The control's panels that are charts, in order.</summary>
    public class NChartCollection
    {
        private readonly List<NPanel> _panels;

        internal NChartCollection(List<NPanel> panels)
        {
            _panels = panels;
        }

        public NChart this[int index] => _panels.OfType<NChart>().ElementAt(index);

        public void Add(NChart chart)
        {
            _panels.Add(chart);
        }
    }

    public class NChartView
    {
        /// <summary>The render in progress (or the last one).</summary>
        public NViewContext Context { get; internal set; }
    }

    public class NImageExporter
    {
        private readonly NChartControl _control;

        internal NImageExporter(NChartControl control)
        {
            _control = control;
        }

        /// <summary>Draws the control into an image of the given pixel size and resolution and saves it.</summary>
        public void SaveToFile(string fileName, NSize size, NResolution resolution, NPngImageFormat format)
        {
            using (var bitmap = new Bitmap(size.Width, size.Height))
            {
                bitmap.SetResolution(resolution.DpiX, resolution.DpiY);
                using (Graphics g = Graphics.FromImage(bitmap))
                    _control.Paint(g, new SizeF(size.Width, size.Height));
                bitmap.Save(fileName, format.Format);
            }
        }
    }
}
