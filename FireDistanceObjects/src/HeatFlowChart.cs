/*
 * Draws a line chart of heat flux density against distance and can export it as a PNG. A caller
 * wraps an existing chart control or gets a new 1200 by 800 one, calls RenderChart with the curve
 * points and X range, then calls SaveToPng. The export takes its pixel size from the control, so
 * the constructor decides the image size. Optional marker points are drawn by a paint callback
 * attached to the chart.
 */
using LaTeX;
using Nevron.Chart;
using Nevron.Chart.Wpf;
using Nevron.GraphicsCore;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace FireDistance.Objects
{
    internal class HeatFlowChart
    {
        private readonly NChartControl _chartControl;

        public HeatFlowChart()
        {
            // Width and Height set here fix the pixel size of any PNG later written by SaveToPng.
            _chartControl = new NChartControl()
            {
                Width = 1200,
                Height = 800,
            };
        }

        public HeatFlowChart(NChartControl chartControl)
        {
            _chartControl = chartControl;
        }

        public void RenderChart(IEnumerable<Tuple<double, double>> values, double xMin, double xMax, IEnumerable<Tuple<double, double>> markersValues = null)
        {
            if (_chartControl == null)
                return;

            // The panels are cleared before the new chart is added. The marker callback reads the
            // chart at Charts[0].
            _chartControl.Panels.Clear();
            _chartControl.BackgroundStyle.FrameStyle.Visible = false;

            NChart chart = new NCartesianChart();
            _chartControl.Charts.Add(chart);
            chart.BoundsMode = BoundsMode.Stretch;
            // Sizes are relative to the control: 90% wide and 95% high, placed at 5% and 2.5%.
            // This leaves a 5% band on the right and a 2.5% band at the bottom.
            chart.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage), new NLength(95, NRelativeUnit.ParentPercentage));
            chart.Location = new NPointL(new NLength(5, NRelativeUnit.ParentPercentage), new NLength(2.5F, NRelativeUnit.ParentPercentage));

            NLineSeries lineSeries = (NLineSeries)chart.Series.Add(SeriesType.Line);
            // Each point's Item1 is used as its X coordinate instead of its index, so unevenly
            // spaced distances sit at their true positions.
            lineSeries.UseXValues = true;
            foreach (var value in values)
                lineSeries.AddDataPoint(new NDataPoint(value.Item1, value.Item2));

            lineSeries.DataLabelStyle.Visible = false;
            lineSeries.BorderStyle.Color = System.Drawing.Color.Red;
            lineSeries.BorderStyle.Width = new NLength(2, NGraphicsUnit.Point);

            chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = new NLinearScaleConfigurator();
            chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator.Title.Text = "Расстояние от пламени до поверхности облучаемого материала, м";
            chart.Axis(StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(xMin, xMax), true, true);

            chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator.Title.Text = "Плотность теплового потока, кВт/м²";
            // The Y range is fixed at 0 to 100 whatever the values are, while X uses the caller's
            // xMin and xMax.
            chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(0, 100), true, false);

            if (markersValues != null)
            {
                // Markers appear only when the caller passes them. The callback draws dashed guide
                // lines and a label for each point after the panel paints.
                chart.PaintCallback = new NevronPaintCallbackDrawMarkers(_chartControl, telrara.Properties.Resources.mukVattPerM2)
                {
                    DrawingValues = markersValues,
                };
            }

            _chartControl.Refresh();
        }

        public void SaveToPng(string filename)
        {
            // Exports at a resolution of 200 by 200, using the control's Width and Height as the
            // image size.
            _chartControl.ImageExporter.SaveToFile(filename, new NSize((int)_chartControl.Width, (int)_chartControl.Height), new NResolution(200, 200), new NPngImageFormat());
        }
    }
}
