// Stand-in for the DevExpress WPF chart, editor and printing types: the chart types that
// ExChartMain uses. The chart holds the series and points it is given and draws no chart.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/charts", "DevExpress.Xpf.Charts")]

namespace DevExpress.Xpf.Charts
{
    public class ChartControl : Control
    {
        public Legend Legend { get; set; }
        public XYDiagram2D Diagram { get; set; }
    }

    public class Legend : Control
    {
    }

    public class Pane : Control
    {
    }

    public class XYDiagram2D
    {
        public Pane DefaultPane { get; set; }
        public AxisY2D AxisY { get; set; }
        public Collection<LineSeries2D> Series { get; } = new Collection<LineSeries2D>();
    }

    public class AxisY2D
    {
        public AxisRange Range { get; set; }
    }

    public class AxisRange
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
    }

    public enum ScaleType
    {
        DateTime
    }

    public class LineSeries2D
    {
        public string DisplayName { get; set; }
        public bool MarkerVisible { get; set; }
        public ScaleType ArgumentScaleType { get; set; }
        public SeriesPointCollection Points { get; } = new SeriesPointCollection();
    }

    public class SeriesPointCollection : Collection<SeriesPoint>
    {
        // Nothing is drawn, so there is no redraw to hold back between these two calls.
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class SeriesPoint
    {
        public SeriesPoint(string argument, double value)
        {
            Argument = argument;
            Value = value;
        }

        public string Argument { get; }
        public double Value { get; }
    }
}
