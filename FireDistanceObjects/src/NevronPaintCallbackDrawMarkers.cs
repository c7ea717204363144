using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Nevron.Chart;
using Nevron.Chart.Wpf;
using Nevron.GraphicsCore;

namespace FireDistance.Objects
{
#pragma warning disable 612

    /// <summary>
    /// Обработчик отрисовки маркеров на графике
    /// </summary>
    public class NevronPaintCallbackDrawMarkers : INPaintCallback
    {
        /// <summary>
        /// Markers are drawn over the first chart of this control using its primary X and Y axes.
        /// </summary>
        public NChartControl ChartControl { get; private set; }

        /// <summary>
        /// Значения для прорисовки.
        /// </summary>
        public IEnumerable<Tuple<double, double>> DrawingValues { get; set; }

        /// <summary>
        /// Единица измерения
        /// </summary>
        public string MeasureUnit { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="chartControl">Элемент управления графиком</param>
        /// <param name="measureUnit">Единица измерения</param>
        public NevronPaintCallbackDrawMarkers(NChartControl chartControl, string measureUnit)
        {
            ChartControl = chartControl;
            MeasureUnit = measureUnit;
        }

        /// <summary>
        /// Отрисовка маркеров после прорисовки панели
        /// </summary>
        /// <param name="panel">Панель графика</param>
        /// <param name="eventArgs">Параметры прорисовки</param>
        public void OnAfterPaint(NPanel panel, NPanelPaintEventArgs eventArgs)
        {
            // Charts[0] is assumed to be the chart this callback belongs to, which holds because
            // RenderChart keeps exactly one chart.
            NChart chart = ChartControl.Charts[0];
            // Converts data values (metres, kW/m²) into pixel positions in the current view, so
            // markers follow the axis ranges.
            NScale2DToViewTransformation xYTransformation = new NScale2DToViewTransformation(ChartControl.View.Context, chart, (int)StandardAxis.PrimaryX, (int)StandardAxis.PrimaryY);

            Graphics g = eventArgs.Graphics.DeviceGraphics;

            // For each point, dashed lines run to the Y axis and to the X axis, and a label is
            // placed just above the point.
            foreach (var value in DrawingValues)
            {
                // Точка пересечения
                NPointF point = new NPointF();
                xYTransformation.Transform(new NVector2DD(value.Item1, value.Item2), ref point);

                // Левый край по оси Y
                NPointF pointY = new NPointF();
                // X = 0 is the left edge only while the X axis starts at 0, as in RenderChart(points,
                // 0, 25).
                xYTransformation.Transform(new NVector2DD(0, value.Item2), ref pointY);

                // Нижний край по оси X
                NPointF pointX = new NPointF();
                xYTransformation.Transform(new NVector2DD(value.Item1, 0), ref pointX);

                using (var pen = new Pen(Color.DarkGray))
                {
                    // устанавливаем стиль
                    pen.DashStyle = DashStyle.Dash;

                    // устанавливаем ширину линии
                    pen.Width = 2;

                    // рисуем линии
                    g.DrawLine(pen, pointY.ToPointF(), point.ToPointF());
                    g.DrawLine(pen, pointX.ToPointF(), point.ToPointF());

                    using (SolidBrush brush = new SolidBrush(Color.Black))
                    {
                        Font font = SystemFonts.DefaultFont;
                        // Flux is printed unformatted while distance is rounded to two decimals;
                        // e.g. (12.345, 12.5) gives "12.5 <unit> - 12.35 м".
                        string text = $"{value.Item2} {MeasureUnit} - {value.Item1:0.##} м";
                        var textSize = g.MeasureString(text, font);

                        // The text is shifted up by its own height so its bottom edge sits at the
                        // point.
                        g.DrawString(text, font, brush, point.X, point.Y - textSize.Height);
                    }

                }
            }
        }

        /// <summary>
        /// Nothing is drawn before the panel; markers must lie over the chart, not under it.
        /// </summary>
        public void OnBeforePaint(NPanel panel, NPanelPaintEventArgs eventArgs)
        {
        }
    }

#pragma warning restore 612
}
