// Stand-in for the D3 graphs, markers, cursor and navigation elements (see Common.cs). Graphs hold their
// data source and pen; the cursor holds its selection and text mappings; navigation holds the mouse mode.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>A graph drawn from the points of a data source.</summary>
    public abstract class PointsGraphBase : PlotterElementControl
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(IPointDataSource), typeof(PointsGraphBase), new PropertyMetadata(null, OnDataSourceChanged));

        public IPointDataSource DataSource
        {
            get => (IPointDataSource)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public event EventHandler DataChanged;

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var graph = (PointsGraphBase)d;
            if (e.OldValue is IPointDataSource oldSource)
            {
                oldSource.DataChanged -= graph.Source_DataChanged;
            }
            if (e.NewValue is IPointDataSource newSource)
            {
                newSource.DataChanged += graph.Source_DataChanged;
            }
            graph.Source_DataChanged(graph, EventArgs.Empty);
        }

        private void Source_DataChanged(object sender, EventArgs e)
        {
            InvalidateVisual();
            DataChanged?.Invoke(this, EventArgs.Empty);
            (Plotter as Plotter2D)?.Viewport.RaiseContentBoundsChanged();
        }

        /// <summary>The points the data source gives now.</summary>
        internal List<Point> GetPoints()
        {
            var points = new List<Point>();
            if (DataSource == null)
            {
                return points;
            }
            using (IPointEnumerator enumerator = DataSource.GetEnumerator(this))
            {
                var point = new Point();
                while (enumerator.MoveNext())
                {
                    enumerator.GetCurrent(ref point);
                    points.Add(point);
                }
            }
            return points;
        }

        /// <summary>The smallest rectangle holding every point; empty with no points.</summary>
        internal DataRect GetDataBounds()
        {
            DataRect bounds = DataRect.Empty;
            double xMin = double.PositiveInfinity, yMin = double.PositiveInfinity, xMax = double.NegativeInfinity, yMax = double.NegativeInfinity;
            foreach (Point p in GetPoints())
            {
                if (double.IsNaN(p.X) || double.IsNaN(p.Y))
                {
                    continue;
                }
                xMin = Math.Min(xMin, p.X);
                yMin = Math.Min(yMin, p.Y);
                xMax = Math.Max(xMax, p.X);
                yMax = Math.Max(yMax, p.Y);
            }
            if (xMin <= xMax && yMin <= yMax)
            {
                bounds = new DataRect(xMin, yMin, xMax - xMin, yMax - yMin);
            }
            return bounds;
        }
    }

    public class LineGraph : PointsGraphBase
    {
        public LineGraph()
        {
        }

        public LineGraph(IPointDataSource dataSource)
        {
            DataSource = dataSource;
        }

        public Pen LinePen { get; set; } = new Pen(Brushes.Blue, 1);

        /// <summary>Raised when the chart cursor selects a point of this graph.</summary>
        public event EventHandler<Charts.Navigation.CursorCoordinateEventArgs> CursorSelectionChanged;

        internal void RaiseCursorSelectionChanged(Charts.Navigation.CursorCoordinateEventArgs e)
        {
            CursorSelectionChanged?.Invoke(this, e);
        }
    }

    /// <summary>A graph that shows a marker element at each point.</summary>
    public class ElementMarkerPointsGraph : PointsGraphBase
    {
        public ElementMarkerPointsGraph()
        {
        }

        public ElementMarkerPointsGraph(IPointDataSource dataSource)
        {
            DataSource = dataSource;
        }

        public ElementPointMarker Marker { get; set; }
    }

    public static class Plotter2DExtensions
    {
        public static LineGraph AddLineGraph(this Plotter2D plotter, IPointDataSource pointSource, Pen linePen)
        {
            var graph = new LineGraph(pointSource) { LinePen = linePen };
            plotter.Children.Add(graph);
            return graph;
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    public abstract class ElementPointMarker
    {
        public double Size { get; set; } = 5;

        public Brush Brush { get; set; } = Brushes.Red;

        public Brush Fill { get; set; } = Brushes.Red;
    }

    public class CircleElementPointMarker : ElementPointMarker
    {
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    /// <summary>A band over a range of x, shown with the view model it is given.</summary>
    public class VerticalRange : PlotterElementControl
    {
        public VerticalRange(object dataContext)
        {
            DataContext = dataContext;
        }

        public bool CanDrag { get; set; } = true;
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts.Shapes
{
    /// <summary>A note shown on the chart with the view model it is given.</summary>
    public class Annotation : PlotterElementControl
    {
        public Annotation(object dataContext)
        {
            DataContext = dataContext;
        }

        /// <summary>The annotation's tool tip text.</summary>
        public string Text
        {
            get => ToolTip as string;
            set => ToolTip = value;
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts.Navigation
{
    public class CursorCoordinateEventArgs : EventArgs
    {
        public CursorCoordinateEventArgs(int index, LineGraph selectedGraph)
        {
            Index = index;
            SelectedGraph = selectedGraph;
        }

        public int Index { get; }

        public LineGraph SelectedGraph { get; }
    }

    /// <summary>The chart cursor: the selected point of a graph and how its coordinates read as text.</summary>
    public class CursorCoordinateGraph : PlotterElementControl
    {
        public Func<double, string> XTextMapping { get; set; }

        public Func<double, string> YTextMapping { get; set; }

        /// <summary>Format string for the y value shown at the cursor.</summary>
        public string CustomYFormat { get; set; }

        public int SelectedIndex { get; private set; } = -1;

        public LineGraph SelectedGraph { get; private set; }

        /// <summary>Selects point index of graph, which raises the graph's CursorSelectionChanged; a null graph selects none.</summary>
        public void Select(int index, LineGraph graph)
        {
            SelectedIndex = index;
            SelectedGraph = graph;
            graph?.RaiseCursorSelectionChanged(new CursorCoordinateEventArgs(index, graph));
        }

        public void DeSelect()
        {
            Select(-1, null);
        }
    }

    /// <summary>Lines from the mouse position to the axes.</summary>
    public class AxisCursorGraph : PlotterElementControl
    {
        public bool ShowHorizontalLine { get; set; }

        public bool ShowVerticalLine { get; set; }
    }

    /// <summary>Mouse panning and zooming on an axis.</summary>
    public class AxisNavigation : PlotterElementControl
    {
        private AxisPlacement placement = AxisPlacement.Left;

        public AxisPlacement Placement
        {
            get => placement;
            set
            {
                placement = value;
                Replace();
            }
        }

        protected override AxisPlacement? PanelPlacement => placement;
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Navigation
{
    /// <summary>Mouse panning and zooming on the chart: MouseFunction says what a drag does.</summary>
    public class MouseNavigation : PlotterElementControl, INotifyPropertyChanged
    {
        private eMouseFunction mouseFunction;

        public event PropertyChangedEventHandler PropertyChanged;

        public eMouseFunction MouseFunction
        {
            get => mouseFunction;
            set
            {
                if (mouseFunction == value)
                {
                    return;
                }
                mouseFunction = value;
                Cursor = value == eMouseFunction.Cursor || value == eMouseFunction.Select ? System.Windows.Input.Cursors.Arrow : System.Windows.Input.Cursors.Cross;
                OnPropertyChanged();
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>The commands a plotter element offers on its context menu.</summary>
    public static class DefaultContextMenu
    {
        public static readonly DependencyProperty PlotterContextMenuProperty = DependencyProperty.RegisterAttached(
            "PlotterContextMenu", typeof(ObjectCollection), typeof(DefaultContextMenu), new FrameworkPropertyMetadata(null));

        public static ObjectCollection GetPlotterContextMenu(DependencyObject obj) => (ObjectCollection)obj.GetValue(PlotterContextMenuProperty);

        public static void SetPlotterContextMenu(DependencyObject obj, ObjectCollection value) => obj.SetValue(PlotterContextMenuProperty, value);
    }
}
