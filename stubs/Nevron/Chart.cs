// Stand-in for the Nevron chart library (an outside product), written from FireDistance's callers
// (HeatFlowChart, NevronPaintCallbackDrawMarkers): a cartesian chart with line series, drawn with
// System.Drawing into the axes box with fixed or data-fitted ranges, and a paint callback that gets
// the same Graphics. Only the members those callers use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
    public enum BoundsMode { Stretch }

    public enum SeriesType { Line }

    public enum StandardAxis { PrimaryX, PrimaryY }

    /// <summary>Called around the painting of a panel, with the surface it is drawn on.</summary>
    public interface INPaintCallback
    {
        void OnBeforePaint(NPanel panel, NPanelPaintEventArgs eventArgs);

        void OnAfterPaint(NPanel panel, NPanelPaintEventArgs eventArgs);
    }

    public class NPanelPaintEventArgs : EventArgs
    {
        internal NPanelPaintEventArgs(Graphics graphics)
        {
            Graphics = new NGraphics(graphics);
        }

        public NGraphics Graphics { get; }
    }

    /// <summary>One render of a control: the surface being drawn and its size in pixels.</summary>
    public class NViewContext
    {
        internal NViewContext(Graphics graphics, SizeF size)
        {
            Graphics = graphics;
            Size = size;
        }

        internal Graphics Graphics { get; }
        internal SizeF Size { get; }
    }

    /// <summary>A rectangle of the control, placed relative to the control's size.</summary>
    public abstract class NPanel
    {
        public NSizeL Size { get; set; } = new NSizeL(new NLength(100, NRelativeUnit.ParentPercentage), new NLength(100, NRelativeUnit.ParentPercentage));
        public NPointL Location { get; set; } = new NPointL(new NLength(0, NRelativeUnit.ParentPercentage), new NLength(0, NRelativeUnit.ParentPercentage));
        public INPaintCallback PaintCallback { get; set; }

        internal RectangleF GetBounds(NViewContext context)
        {
            float dpiX = context.Graphics.DpiX, dpiY = context.Graphics.DpiY;
            return new RectangleF(Location.X.ToPixels(context.Size.Width, dpiX), Location.Y.ToPixels(context.Size.Height, dpiY),
                Size.Width.ToPixels(context.Size.Width, dpiX), Size.Height.ToPixels(context.Size.Height, dpiY));
        }

        internal void Paint(NViewContext context)
        {
            var eventArgs = new NPanelPaintEventArgs(context.Graphics);
            PaintCallback?.OnBeforePaint(this, eventArgs);
            PaintContent(context);
            PaintCallback?.OnAfterPaint(this, eventArgs);
        }

        internal abstract void PaintContent(NViewContext context);
    }

    public abstract class NChart : NPanel
    {
        internal static readonly Font LabelFont = new Font(FontFamily.GenericSansSerif, 9f);

        private readonly NAxis[] _axes = { new NAxis(), new NAxis() };

        /// <summary>Stretch: the chart fills its bounds (the only mode here).</summary>
        public BoundsMode BoundsMode { get; set; } = BoundsMode.Stretch;
        public NSeriesCollection Series { get; } = new NSeriesCollection();

        public NAxis Axis(StandardAxis axis)
        {
            return _axes[(int)axis];
        }

        /// <summary>Pixel rectangle of the data area in this render.</summary>
        internal abstract RectangleF GetPlotArea(NViewContext context);

        /// <summary>The axis view's range, else the span of the series' values on that axis.</summary>
        internal NRange1DD GetRange(StandardAxis axis)
        {
            if (Axis(axis).View != null)
                return Axis(axis).View.Range;
            var values = Series.Items.SelectMany(s => s.Values()).Select(v => axis == StandardAxis.PrimaryX ? v.X : v.Y).ToList();
            if (values.Count == 0)
                return new NRange1DD(0, 1);
            double min = values.Min(), max = values.Max();
            return min < max ? new NRange1DD(min, max) : new NRange1DD(min - 1, max + 1);
        }
    }

    /// <summary>X/Y chart: axes box with ticks, grid and titles, then the series inside it.</summary>
    public class NCartesianChart : NChart
    {
        internal override RectangleF GetPlotArea(NViewContext context)
        {
            Graphics g = context.Graphics;
            RectangleF bounds = GetBounds(context);
            float line = LabelFont.GetHeight(g);
            float yLabels = Ticks(GetRange(StandardAxis.PrimaryY)).Select(v => g.MeasureString(Label(v), LabelFont).Width).DefaultIfEmpty(0).Max();
            float left = line * 2 + yLabels, top = line / 2, right = line, bottom = line * 3;
            return new RectangleF(bounds.Left + left, bounds.Top + top, Math.Max(1, bounds.Width - left - right), Math.Max(1, bounds.Height - top - bottom));
        }

        internal override void PaintContent(NViewContext context)
        {
            Graphics g = context.Graphics;
            RectangleF bounds = GetBounds(context), plot = GetPlotArea(context);
            var toView = new NScale2DToViewTransformation(context, this, (int)StandardAxis.PrimaryX, (int)StandardAxis.PrimaryY);
            NRange1DD xRange = GetRange(StandardAxis.PrimaryX), yRange = GetRange(StandardAxis.PrimaryY);
            float line = LabelFont.GetHeight(g), tick = line / 3;

            using (var gridPen = new Pen(Color.Gainsboro, g.DpiX / 96f))
            using (var axisPen = new Pen(Color.Black, g.DpiX / 96f))
            {
                foreach (double x in Ticks(xRange))
                {
                    float px = toView.ToView(x, yRange.Begin).X;
                    g.DrawLine(gridPen, px, plot.Top, px, plot.Bottom);
                    g.DrawLine(axisPen, px, plot.Bottom, px, plot.Bottom + tick);
                    DrawText(g, Label(x), new PointF(px, plot.Bottom + tick), StringAlignment.Center, StringAlignment.Near);
                }
                foreach (double y in Ticks(yRange))
                {
                    float py = toView.ToView(xRange.Begin, y).Y;
                    g.DrawLine(gridPen, plot.Left, py, plot.Right, py);
                    g.DrawLine(axisPen, plot.Left - tick, py, plot.Left, py);
                    DrawText(g, Label(y), new PointF(plot.Left - tick, py), StringAlignment.Far, StringAlignment.Center);
                }
                g.DrawRectangle(axisPen, plot.X, plot.Y, plot.Width, plot.Height);
            }

            DrawText(g, Axis(StandardAxis.PrimaryX).ScaleConfigurator.Title.Text, new PointF(plot.Left + plot.Width / 2, plot.Bottom + tick + line * 1.4f), StringAlignment.Center, StringAlignment.Near);
            var state = g.Save();
            g.TranslateTransform(bounds.Left + line * 0.6f, plot.Top + plot.Height / 2);
            g.RotateTransform(-90);
            DrawText(g, Axis(StandardAxis.PrimaryY).ScaleConfigurator.Title.Text, PointF.Empty, StringAlignment.Center, StringAlignment.Center);
            g.Restore(state);

            g.SetClip(plot);
            foreach (NLineSeries series in Series.Items)
                series.Paint(g, toView);
            g.ResetClip();
        }

        /// <summary>Round values inside the range, 4 to 10 of them.</summary>
        private static IEnumerable<double> Ticks(NRange1DD range)
        {
            double span = range.End - range.Begin;
            if (!(span > 0))
                yield break;
            double step = Math.Pow(10, Math.Floor(Math.Log10(span / 5)));
            if (span / step > 20)
                step *= 5;
            else if (span / step > 10)
                step *= 2;
            for (double i = Math.Ceiling(range.Begin / step - 1e-9); i * step <= range.End + step * 1e-9; i++)
                yield return i * step;
        }

        private static string Label(double value)
        {
            return value.ToString("0.###");
        }

        private static void DrawText(Graphics g, string text, PointF at, StringAlignment horizontal, StringAlignment vertical)
        {
            if (string.IsNullOrEmpty(text))
                return;
            using (var format = new StringFormat { Alignment = horizontal, LineAlignment = vertical })
                g.DrawString(text, LabelFont, Brushes.Black, at, format);
        }
    }

    public class NSeriesCollection
    {
        internal readonly List<NLineSeries> Items = new List<NLineSeries>();

        /// <summary>Adds a new series of the type (line is the only one here).</summary>
        public NLineSeries Add(SeriesType type)
        {
            var series = new NLineSeries();
            Items.Add(series);
            return series;
        }
    }

    public struct NDataPoint
    {
        public NDataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class NDataLabelStyle
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>Line through the data points, in the order they were added.</summary>
    public class NLineSeries
    {
        private readonly List<NDataPoint> _points = new List<NDataPoint>();

        /// <summary>False: the points are placed at X = 0, 1, 2, ... by their order.</summary>
        public bool UseXValues { get; set; }
        public NDataLabelStyle DataLabelStyle { get; } = new NDataLabelStyle();
        public NStrokeStyle BorderStyle { get; } = new NStrokeStyle();

        public void AddDataPoint(NDataPoint point)
        {
            _points.Add(point);
        }

        internal IEnumerable<NVector2DD> Values()
        {
            return _points.Select((p, i) => new NVector2DD(UseXValues ? p.X : i, p.Y));
        }

        internal void Paint(Graphics g, NScale2DToViewTransformation toView)
        {
            PointF[] points = Values().Select(v => toView.ToView(v.X, v.Y)).ToArray();
            if (points.Length > 1)
            {
                using (var pen = new Pen(BorderStyle.Color, BorderStyle.Width.ToPixels(0, g.DpiX)))
                    g.DrawLines(pen, points);
            }
            if (DataLabelStyle.Visible)
            {
                foreach (var (point, value) in points.Zip(_points, (p, v) => (p, v.Y)))
                    g.DrawString(value.ToString("0.##"), NChart.LabelFont, Brushes.Black, point.X, point.Y - NChart.LabelFont.GetHeight(g));
            }
        }
    }

    public class NAxis
    {
        public NLinearScaleConfigurator ScaleConfigurator { get; set; } = new NLinearScaleConfigurator();

        /// <summary>Fixed range of the axis; without one the axis spans the data.</summary>
        public NRangeAxisView View { get; set; }
    }

    public class NLinearScaleConfigurator
    {
        public NAxisTitle Title { get; } = new NAxisTitle();
    }

    public class NAxisTitle
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// Fixes the axis to the range. The callers hold the range fixed at both ends whatever the two
    /// flags say, so this stand-in does not use them.
    /// </summary>
    public class NRangeAxisView
    {
        public NRangeAxisView(NRange1DD range, bool first, bool second)
        {
            Range = range;
        }

        public NRange1DD Range { get; }
    }

    /// <summary>Maps data values on two axes of a chart to pixels of the render in progress.</summary>
    public class NScale2DToViewTransformation
    {
        private readonly RectangleF _plot;
        private readonly NRange1DD _x, _y;

        public NScale2DToViewTransformation(NViewContext context, NChart chart, int xAxisId, int yAxisId)
        {
            _plot = chart.GetPlotArea(context);
            _x = chart.GetRange((StandardAxis)xAxisId);
            _y = chart.GetRange((StandardAxis)yAxisId);
        }

        public void Transform(NVector2DD vector, ref NPointF point)
        {
            PointF p = ToView(vector.X, vector.Y);
            point = new NPointF(p.X, p.Y);
        }

        internal PointF ToView(double x, double y)
        {
            return new PointF((float)(_plot.Left + (x - _x.Begin) / (_x.End - _x.Begin) * _plot.Width),
                (float)(_plot.Bottom - (y - _y.Begin) / (_y.End - _y.Begin) * _plot.Height));
        }
    }
}
