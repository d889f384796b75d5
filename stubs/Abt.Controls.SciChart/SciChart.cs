// Stands in for the SciChart WPF charting library (Abt.Controls.SciChart) that 020's ProfileControl draws its
// profile lines with: only the members the profile control and its line view model use. The surface keeps
// its series and draws each as a polyline inside the axes' visible ranges (or the data's range where none is set).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals.Axes")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals.RenderableSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Model.DataSeries")]

namespace Abt.Controls.SciChart
{
    public class DoubleRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; set; }

        public double Max { get; set; }
    }

    public class ChartModifierBase : DependencyObject
    {
    }

    [ContentProperty("ChildModifiers")]
    public class ModifierGroup : ChartModifierBase
    {
        public ModifierGroup()
        {
            ChildModifiers = new ObservableCollection<ChartModifierBase>();
        }

        public ObservableCollection<ChartModifierBase> ChildModifiers { get; private set; }
    }

    /// <summary>
    /// Empty here, so no rollover markers or tooltips ever appear, unlike SciChart, whose rollover
    /// modifier follows the mouse over the series.
    /// </summary>
    public class RolloverModifier : ChartModifierBase
    {
    }
}

namespace Abt.Controls.SciChart.Model.DataSeries
{
    public interface IDataSeries
    {
        int Count { get; }

        double GetX(int index);

        double GetY(int index);
    }

    public class XyDataSeries<TX, TY> : IDataSeries where TX : IComparable where TY : IComparable
    {
        private readonly List<TX> xValues = new List<TX>();
        private readonly List<TY> yValues = new List<TY>();

        public IList<TX> XValues { get { return xValues; } }

        public IList<TY> YValues { get { return yValues; } }

        public int Count { get { return xValues.Count; } }

        public void Append(TX x, TY y)
        {
            xValues.Add(x);
            yValues.Add(y);
        }

        public double GetX(int index)
        {
            return Convert.ToDouble(xValues[index], CultureInfo.InvariantCulture);
        }

        public double GetY(int index)
        {
            return Convert.ToDouble(yValues[index], CultureInfo.InvariantCulture);
        }
    }
}

namespace Abt.Controls.SciChart.Visuals.RenderableSeries
{
    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }

        Color SeriesColor { get; set; }

        int StrokeThickness { get; set; }
    }

    public class FastLineRenderableSeries : IRenderableSeries
    {
        public IDataSeries DataSeries { get; set; }

        public Color SeriesColor { get; set; }

        public int StrokeThickness { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Only stored here and never drawn, whereas SciChart uses this template for the marker it
        /// places at the rollover point.
        /// </summary>
        public ControlTemplate RolloverMarkerTemplate { get; set; }
    }
}

namespace Abt.Controls.SciChart.Visuals.Axes
{
    /// <summary>
    /// Holds only a visible range and draws nothing here: no ticks, labels or gridlines appear,
    /// unlike a SciChart numeric axis.
    /// </summary>
    public class NumericAxis : FrameworkElement
    {
        public static readonly DependencyProperty VisibleRangeProperty =
            DependencyProperty.Register("VisibleRange", typeof(DoubleRange), typeof(NumericAxis), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public DoubleRange VisibleRange
        {
            get { return (DoubleRange)GetValue(VisibleRangeProperty); }
            set { SetValue(VisibleRangeProperty, value); }
        }
    }
}

namespace Abt.Controls.SciChart.Visuals
{
    public class SciChartSurface : Control
    {
        public static readonly DependencyProperty XAxisProperty =
            DependencyProperty.Register("XAxis", typeof(NumericAxis), typeof(SciChartSurface), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty YAxisProperty =
            DependencyProperty.Register("YAxis", typeof(NumericAxis), typeof(SciChartSurface), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ChartModifierProperty =
            DependencyProperty.Register("ChartModifier", typeof(ChartModifierBase), typeof(SciChartSurface), new PropertyMetadata(null));

        public SciChartSurface()
        {
            var series = new ObservableCollection<IRenderableSeries>();
            series.CollectionChanged += (s, e) => InvalidateVisual();
            RenderableSeries = series;
        }

        /// <summary>The stand-in has no licensing; the key is ignored.</summary>
        public static void SetRuntimeLicenseKey(string key)
        {
        }

        public NumericAxis XAxis
        {
            get { return (NumericAxis)GetValue(XAxisProperty); }
            set { SetValue(XAxisProperty, value); }
        }

        public NumericAxis YAxis
        {
            get { return (NumericAxis)GetValue(YAxisProperty); }
            set { SetValue(YAxisProperty, value); }
        }

        /// <summary>
        /// Only kept here: the modifier is never wired to mouse input, unlike SciChart, where the
        /// surface hands its mouse events to its modifiers.
        /// </summary>
        public ChartModifierBase ChartModifier
        {
            get { return (ChartModifierBase)GetValue(ChartModifierProperty); }
            set { SetValue(ChartModifierProperty, value); }
        }

        public ObservableCollection<IRenderableSeries> RenderableSeries { get; private set; }

        /// <summary>
        /// Draws only the series lines, clipped to the surface, with no axes, labels or gridlines,
        /// which SciChart draws around its plot area.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            double width = ActualWidth, height = ActualHeight;
            if (width <= 0 || height <= 0)
            {
                return;
            }

            DoubleRange xRange = XAxis != null ? XAxis.VisibleRange : null;
            DoubleRange yRange = YAxis != null ? YAxis.VisibleRange : null;
            if (xRange == null || yRange == null)
            {
                double xMin = double.MaxValue, xMax = double.MinValue, yMin = double.MaxValue, yMax = double.MinValue;
                foreach (IRenderableSeries rs in RenderableSeries)
                {
                    IDataSeries data = rs.DataSeries;
                    for (int i = 0; data != null && i < data.Count; i++)
                    {
                        xMin = Math.Min(xMin, data.GetX(i));
                        xMax = Math.Max(xMax, data.GetX(i));
                        yMin = Math.Min(yMin, data.GetY(i));
                        yMax = Math.Max(yMax, data.GetY(i));
                    }
                }

                if (xMin > xMax)
                {
                    return;
                }

                xRange = xRange ?? new DoubleRange(xMin, xMax);
                yRange = yRange ?? new DoubleRange(yMin, yMax);
            }

            double xSpan = xRange.Max - xRange.Min, ySpan = yRange.Max - yRange.Min;
            if (xSpan == 0) xSpan = 1;
            if (ySpan == 0) ySpan = 1;
            dc.PushClip(new RectangleGeometry(new Rect(0, 0, width, height)));
            foreach (IRenderableSeries rs in RenderableSeries)
            {
                IDataSeries data = rs.DataSeries;
                if (data == null || data.Count < 2)
                {
                    continue;
                }

                var geometry = new StreamGeometry();
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    for (int i = 0; i < data.Count; i++)
                    {
                        var p = new Point((data.GetX(i) - xRange.Min) / xSpan * width, height - (data.GetY(i) - yRange.Min) / ySpan * height);
                        if (i == 0) ctx.BeginFigure(p, false, false);
                        else ctx.LineTo(p, true, false);
                    }
                }

                dc.DrawGeometry(null, new Pen(new SolidColorBrush(rs.SeriesColor), Math.Max(1, rs.StrokeThickness)), geometry);
            }

            dc.Pop();
        }
    }
}
